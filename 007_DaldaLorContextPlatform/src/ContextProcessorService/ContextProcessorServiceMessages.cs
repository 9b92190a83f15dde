namespace DaldaLor.ContextPlatform.ContextProcessorService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class TreatAsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="TreatAs", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.TreatAsRequestBody Body;
        public TreatAsRequest() {
        }
        public TreatAsRequest(DaldaLor.ContextPlatform.ContextProcessorService.TreatAsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class TreatAsRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string meaning;
        public TreatAsRequestBody() {
        }
        public TreatAsRequestBody(System.Guid entityId, string meaning) {
            this.entityId = entityId;
            this.meaning = meaning;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class TreatAsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="TreatAsResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.TreatAsResponseBody Body;
        public TreatAsResponse() {
        }
        public TreatAsResponse(DaldaLor.ContextPlatform.ContextProcessorService.TreatAsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class TreatAsResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool TreatAsResult;
        public TreatAsResponseBody() {
        }
        public TreatAsResponseBody(bool TreatAsResult) {
            this.TreatAsResult = TreatAsResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SaveUncPathRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SaveUncPath", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathRequestBody Body;
        public SaveUncPathRequest() {
        }
        public SaveUncPathRequest(DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class SaveUncPathRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        public SaveUncPathRequestBody() {
        }
        public SaveUncPathRequestBody(System.Guid entityId) {
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SaveUncPathResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SaveUncPathResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathResponseBody Body;
        public SaveUncPathResponse() {
        }
        public SaveUncPathResponse(DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class SaveUncPathResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool SaveUncPathResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string errorMessage;
        public SaveUncPathResponseBody() {
        }
        public SaveUncPathResponseBody(bool SaveUncPathResult, string errorMessage) {
            this.SaveUncPathResult = SaveUncPathResult;
            this.errorMessage = errorMessage;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateFileRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateFile", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileRequestBody Body;
        public UpdateFileRequest() {
        }
        public UpdateFileRequest(DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class UpdateFileRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public byte[] fileDataArray;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string encoding;
        public UpdateFileRequestBody() {
        }
        public UpdateFileRequestBody(System.Guid entityId, byte[] fileDataArray, string encoding) {
            this.entityId = entityId;
            this.fileDataArray = fileDataArray;
            this.encoding = encoding;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateFileResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateFileResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileResponseBody Body;
        public UpdateFileResponse() {
        }
        public UpdateFileResponse(DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class UpdateFileResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool UpdateFileResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string updatedLocalUri;
        public UpdateFileResponseBody() {
        }
        public UpdateFileResponseBody(bool UpdateFileResult, string updatedLocalUri) {
            this.UpdateFileResult = UpdateFileResult;
            this.updatedLocalUri = updatedLocalUri;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetActionsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetActions", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetActionsRequestBody Body;
        public GetActionsRequest() {
        }
        public GetActionsRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetActionsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetActionsRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        public GetActionsRequestBody() {
        }
        public GetActionsRequestBody(System.Guid entityId) {
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetActionsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetActionsResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetActionsResponseBody Body;
        public GetActionsResponse() {
        }
        public GetActionsResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetActionsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetActionsResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetActionsResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.StorageAction> actions;
        public GetActionsResponseBody() {
        }
        public GetActionsResponseBody(bool GetActionsResult, System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.StorageAction> actions) {
            this.GetActionsResult = GetActionsResult;
            this.actions = actions;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAllRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAll", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetAllRequestBody Body;
        public GetAllRequest() {
        }
        public GetAllRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetAllRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetAllRequestBody {
        public GetAllRequestBody() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAllResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAllResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetAllResponseBody Body;
        public GetAllResponse() {
        }
        public GetAllResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetAllResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetAllResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> GetAllResult;
        public GetAllResponseBody() {
        }
        public GetAllResponseBody(System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> GetAllResult) {
            this.GetAllResult = GetAllResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAllAvailableMinimapItemsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAllAvailableMinimapItems", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsRequestBody Body;
        public GetAllAvailableMinimapItemsRequest() {
        }
        public GetAllAvailableMinimapItemsRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetAllAvailableMinimapItemsRequestBody {
        public GetAllAvailableMinimapItemsRequestBody() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAllAvailableMinimapItemsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAllAvailableMinimapItemsResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsResponseBody Body;
        public GetAllAvailableMinimapItemsResponse() {
        }
        public GetAllAvailableMinimapItemsResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetAllAvailableMinimapItemsResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.MinimapItem> GetAllAvailableMinimapItemsResult;
        public GetAllAvailableMinimapItemsResponseBody() {
        }
        public GetAllAvailableMinimapItemsResponseBody(System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.MinimapItem> GetAllAvailableMinimapItemsResult) {
            this.GetAllAvailableMinimapItemsResult = GetAllAvailableMinimapItemsResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAllMinimapItemsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAllMinimapItems", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsRequestBody Body;
        public GetAllMinimapItemsRequest() {
        }
        public GetAllMinimapItemsRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetAllMinimapItemsRequestBody {
        public GetAllMinimapItemsRequestBody() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAllMinimapItemsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAllMinimapItemsResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsResponseBody Body;
        public GetAllMinimapItemsResponse() {
        }
        public GetAllMinimapItemsResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetAllMinimapItemsResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.MinimapItem> GetAllMinimapItemsResult;
        public GetAllMinimapItemsResponseBody() {
        }
        public GetAllMinimapItemsResponseBody(System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.MinimapItem> GetAllMinimapItemsResult) {
            this.GetAllMinimapItemsResult = GetAllMinimapItemsResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetMinimapItemRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMinimapItem", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemRequestBody Body;
        public GetMinimapItemRequest() {
        }
        public GetMinimapItemRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetMinimapItemRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        public GetMinimapItemRequestBody() {
        }
        public GetMinimapItemRequestBody(System.Guid entityId) {
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetMinimapItemResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMinimapItemResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemResponseBody Body;
        public GetMinimapItemResponse() {
        }
        public GetMinimapItemResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetMinimapItemResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetMinimapItemResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.MinimapItem minimapItem;
        public GetMinimapItemResponseBody() {
        }
        public GetMinimapItemResponseBody(bool GetMinimapItemResult, DaldaLor.ContextPlatform.ContextProcessorService.MinimapItem minimapItem) {
            this.GetMinimapItemResult = GetMinimapItemResult;
            this.minimapItem = minimapItem;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Remember", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberRequestBody Body;
        public RememberRequest() {
        }
        public RememberRequest(DaldaLor.ContextPlatform.ContextProcessorService.RememberRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string filePath;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.DateTime dateCreated;
        public RememberRequestBody() {
        }
        public RememberRequestBody(string filePath, System.DateTime dateCreated) {
            this.filePath = filePath;
            this.dateCreated = dateCreated;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberResponseBody Body;
        public RememberResponse() {
        }
        public RememberResponse(DaldaLor.ContextPlatform.ContextProcessorService.RememberResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RememberResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity;
        public RememberResponseBody() {
        }
        public RememberResponseBody(bool RememberResult, DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            this.RememberResult = RememberResult;
            this.entity = entity;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberFileRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberFile", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberFileRequestBody Body;
        public RememberFileRequest() {
        }
        public RememberFileRequest(DaldaLor.ContextPlatform.ContextProcessorService.RememberFileRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberFileRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string filePath;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool asCopy;
        public RememberFileRequestBody() {
        }
        public RememberFileRequestBody(string filePath, bool asCopy) {
            this.filePath = filePath;
            this.asCopy = asCopy;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberFileResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberFileResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberFileResponseBody Body;
        public RememberFileResponse() {
        }
        public RememberFileResponse(DaldaLor.ContextPlatform.ContextProcessorService.RememberFileResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberFileResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RememberFileResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string LocalUri;
        public RememberFileResponseBody() {
        }
        public RememberFileResponseBody(bool RememberFileResult, string LocalUri) {
            this.RememberFileResult = RememberFileResult;
            this.LocalUri = LocalUri;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberWithThumbnailRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberWithThumbnail", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailRequestBody Body;
        public RememberWithThumbnailRequest() {
        }
        public RememberWithThumbnailRequest(DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberWithThumbnailRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string filePath;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.DateTime dateCreated;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public byte[] array;
        public RememberWithThumbnailRequestBody() {
        }
        public RememberWithThumbnailRequestBody(string filePath, System.DateTime dateCreated, byte[] array) {
            this.filePath = filePath;
            this.dateCreated = dateCreated;
            this.array = array;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberWithThumbnailResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberWithThumbnailResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailResponseBody Body;
        public RememberWithThumbnailResponse() {
        }
        public RememberWithThumbnailResponse(DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberWithThumbnailResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RememberWithThumbnailResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity;
        public RememberWithThumbnailResponseBody() {
        }
        public RememberWithThumbnailResponseBody(bool RememberWithThumbnailResult, DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            this.RememberWithThumbnailResult = RememberWithThumbnailResult;
            this.entity = entity;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PublishRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Publish", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.PublishRequestBody Body;
        public PublishRequest() {
        }
        public PublishRequest(DaldaLor.ContextPlatform.ContextProcessorService.PublishRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class PublishRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.DateTime dateCreated;
        public PublishRequestBody() {
        }
        public PublishRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity, System.DateTime dateCreated) {
            this.entity = entity;
            this.dateCreated = dateCreated;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PublishResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PublishResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.PublishResponseBody Body;
        public PublishResponse() {
        }
        public PublishResponse(DaldaLor.ContextPlatform.ContextProcessorService.PublishResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class PublishResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool PublishResult;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid entityId;
        public PublishResponseBody() {
        }
        public PublishResponseBody(bool PublishResult, System.Guid entityId) {
            this.PublishResult = PublishResult;
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberWebPageRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberWebPage", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageRequestBody Body;
        public RememberWebPageRequest() {
        }
        public RememberWebPageRequest(DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberWebPageRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string webPageUrl;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.DateTime dateCreated;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public DaldaLor.ContextPlatform.ContextProcessorService.WebPageMetadata meta;
        public RememberWebPageRequestBody() {
        }
        public RememberWebPageRequestBody(string webPageUrl, System.DateTime dateCreated, DaldaLor.ContextPlatform.ContextProcessorService.WebPageMetadata meta) {
            this.webPageUrl = webPageUrl;
            this.dateCreated = dateCreated;
            this.meta = meta;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberWebPageResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberWebPageResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageResponseBody Body;
        public RememberWebPageResponse() {
        }
        public RememberWebPageResponse(DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberWebPageResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RememberWebPageResult;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid entityId;
        public RememberWebPageResponseBody() {
        }
        public RememberWebPageResponseBody(bool RememberWebPageResult, System.Guid entityId) {
            this.RememberWebPageResult = RememberWebPageResult;
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberWebPageDetailsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberWebPageDetails", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsRequestBody Body;
        public RememberWebPageDetailsRequest() {
        }
        public RememberWebPageDetailsRequest(DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberWebPageDetailsRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.WebPageMetadata meta;
        public RememberWebPageDetailsRequestBody() {
        }
        public RememberWebPageDetailsRequestBody(System.Guid entityId, DaldaLor.ContextPlatform.ContextProcessorService.WebPageMetadata meta) {
            this.entityId = entityId;
            this.meta = meta;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberWebPageDetailsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberWebPageDetailsResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsResponseBody Body;
        public RememberWebPageDetailsResponse() {
        }
        public RememberWebPageDetailsResponse(DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberWebPageDetailsResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RememberWebPageDetailsResult;
        public RememberWebPageDetailsResponseBody() {
        }
        public RememberWebPageDetailsResponseBody(bool RememberWebPageDetailsResult) {
            this.RememberWebPageDetailsResult = RememberWebPageDetailsResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PublishTripleRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PublishTriple", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleRequestBody Body;
        public PublishTripleRequest() {
        }
        public PublishTripleRequest(DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class PublishTripleRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.TripleNode predicateNode;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public DaldaLor.ContextPlatform.ContextProcessorService.TripleNode objectNode;
        public PublishTripleRequestBody() {
        }
        public PublishTripleRequestBody(System.Guid entityId, DaldaLor.ContextPlatform.ContextProcessorService.TripleNode predicateNode, DaldaLor.ContextPlatform.ContextProcessorService.TripleNode objectNode) {
            this.entityId = entityId;
            this.predicateNode = predicateNode;
            this.objectNode = objectNode;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PublishTripleResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PublishTripleResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleResponseBody Body;
        public PublishTripleResponse() {
        }
        public PublishTripleResponse(DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class PublishTripleResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool PublishTripleResult;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid tripleId;
        public PublishTripleResponseBody() {
        }
        public PublishTripleResponseBody(bool PublishTripleResult, System.Guid tripleId) {
            this.PublishTripleResult = PublishTripleResult;
            this.tripleId = tripleId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateTripleRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateTriple", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleRequestBody Body;
        public UpdateTripleRequest() {
        }
        public UpdateTripleRequest(DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class UpdateTripleRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple triple;
        public UpdateTripleRequestBody() {
        }
        public UpdateTripleRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple triple) {
            this.triple = triple;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateTripleResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateTripleResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleResponseBody Body;
        public UpdateTripleResponse() {
        }
        public UpdateTripleResponse(DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class UpdateTripleResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool UpdateTripleResult;
        public UpdateTripleResponseBody() {
        }
        public UpdateTripleResponseBody(bool UpdateTripleResult) {
            this.UpdateTripleResult = UpdateTripleResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ForgetTripleRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ForgetTriple", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleRequestBody Body;
        public ForgetTripleRequest() {
        }
        public ForgetTripleRequest(DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class ForgetTripleRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple storageTriple;
        public ForgetTripleRequestBody() {
        }
        public ForgetTripleRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple storageTriple) {
            this.storageTriple = storageTriple;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ForgetTripleResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ForgetTripleResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleResponseBody Body;
        public ForgetTripleResponse() {
        }
        public ForgetTripleResponse(DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class ForgetTripleResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool ForgetTripleResult;
        public ForgetTripleResponseBody() {
        }
        public ForgetTripleResponseBody(bool ForgetTripleResult) {
            this.ForgetTripleResult = ForgetTripleResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ForgetRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Forget", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.ForgetRequestBody Body;
        public ForgetRequest() {
        }
        public ForgetRequest(DaldaLor.ContextPlatform.ContextProcessorService.ForgetRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class ForgetRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity;
        public ForgetRequestBody() {
        }
        public ForgetRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            this.entity = entity;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ForgetResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ForgetResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.ForgetResponseBody Body;
        public ForgetResponse() {
        }
        public ForgetResponse(DaldaLor.ContextPlatform.ContextProcessorService.ForgetResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class ForgetResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool ForgetResult;
        public ForgetResponseBody() {
        }
        public ForgetResponseBody(bool ForgetResult) {
            this.ForgetResult = ForgetResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDataRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetData", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetDataRequestBody Body;
        public GetDataRequest() {
        }
        public GetDataRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetDataRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetDataRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity;
        public GetDataRequestBody() {
        }
        public GetDataRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            this.entity = entity;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDataResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDataResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetDataResponseBody Body;
        public GetDataResponse() {
        }
        public GetDataResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetDataResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetDataResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetDataResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string uncPath;
        public GetDataResponseBody() {
        }
        public GetDataResponseBody(bool GetDataResult, string uncPath) {
            this.GetDataResult = GetDataResult;
            this.uncPath = uncPath;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberEntityOpenedActionRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberEntityOpenedAction", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionRequestBody Body;
        public RememberEntityOpenedActionRequest() {
        }
        public RememberEntityOpenedActionRequest(DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberEntityOpenedActionRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        public RememberEntityOpenedActionRequestBody() {
        }
        public RememberEntityOpenedActionRequestBody(System.Guid entityId) {
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberEntityOpenedActionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberEntityOpenedActionResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionResponseBody Body;
        public RememberEntityOpenedActionResponse() {
        }
        public RememberEntityOpenedActionResponse(DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberEntityOpenedActionResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RememberEntityOpenedActionResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.StorageAction action;
        public RememberEntityOpenedActionResponseBody() {
        }
        public RememberEntityOpenedActionResponseBody(bool RememberEntityOpenedActionResult, DaldaLor.ContextPlatform.ContextProcessorService.StorageAction action) {
            this.RememberEntityOpenedActionResult = RememberEntityOpenedActionResult;
            this.action = action;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class LinkRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Link", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.LinkRequestBody Body;
        public LinkRequest() {
        }
        public LinkRequest(DaldaLor.ContextPlatform.ContextProcessorService.LinkRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class LinkRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entity1Id;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid entity2Id;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string description;
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public double score;
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.Guid linkLabelId;
        public LinkRequestBody() {
        }
        public LinkRequestBody(System.Guid entity1Id, System.Guid entity2Id, string description, double score, System.Guid linkLabelId) {
            this.entity1Id = entity1Id;
            this.entity2Id = entity2Id;
            this.description = description;
            this.score = score;
            this.linkLabelId = linkLabelId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class LinkResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LinkResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.LinkResponseBody Body;
        public LinkResponse() {
        }
        public LinkResponse(DaldaLor.ContextPlatform.ContextProcessorService.LinkResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class LinkResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool LinkResult;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid linkId;
        public LinkResponseBody() {
        }
        public LinkResponseBody(bool LinkResult, System.Guid linkId) {
            this.LinkResult = LinkResult;
            this.linkId = linkId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberLinkLabelRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberLinkLabel", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelRequestBody Body;
        public RememberLinkLabelRequest() {
        }
        public RememberLinkLabelRequest(DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberLinkLabelRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string labelDisplayName;
        public RememberLinkLabelRequestBody() {
        }
        public RememberLinkLabelRequestBody(string labelDisplayName) {
            this.labelDisplayName = labelDisplayName;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberLinkLabelResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberLinkLabelResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelResponseBody Body;
        public RememberLinkLabelResponse() {
        }
        public RememberLinkLabelResponse(DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberLinkLabelResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RememberLinkLabelResult;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid linkLabelId;
        public RememberLinkLabelResponseBody() {
        }
        public RememberLinkLabelResponseBody(bool RememberLinkLabelResult, System.Guid linkLabelId) {
            this.RememberLinkLabelResult = RememberLinkLabelResult;
            this.linkLabelId = linkLabelId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SearchRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Search", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.SearchRequestBody Body;
        public SearchRequest() {
        }
        public SearchRequest(DaldaLor.ContextPlatform.ContextProcessorService.SearchRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class SearchRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string textQuery;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int maxResults;
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool includeFileNames;
        public SearchRequestBody() {
        }
        public SearchRequestBody(string textQuery, int maxResults, bool includeFileNames) {
            this.textQuery = textQuery;
            this.maxResults = maxResults;
            this.includeFileNames = includeFileNames;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SearchResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SearchResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.SearchResponseBody Body;
        public SearchResponse() {
        }
        public SearchResponse(DaldaLor.ContextPlatform.ContextProcessorService.SearchResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class SearchResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool SearchResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> results;
        public SearchResponseBody() {
        }
        public SearchResponseBody(bool SearchResult, System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> results) {
            this.SearchResult = SearchResult;
            this.results = results;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Search2Request {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Search2", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.Search2RequestBody Body;
        public Search2Request() {
        }
        public Search2Request(DaldaLor.ContextPlatform.ContextProcessorService.Search2RequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class Search2RequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string textQuery;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int maxResults;
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool includeDisplayNames;
        public Search2RequestBody() {
        }
        public Search2RequestBody(string textQuery, int maxResults, bool includeDisplayNames) {
            this.textQuery = textQuery;
            this.maxResults = maxResults;
            this.includeDisplayNames = includeDisplayNames;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Search2Response {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Search2Response", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.Search2ResponseBody Body;
        public Search2Response() {
        }
        public Search2Response(DaldaLor.ContextPlatform.ContextProcessorService.Search2ResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class Search2ResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> Search2Result;
        public Search2ResponseBody() {
        }
        public Search2ResponseBody(System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> Search2Result) {
            this.Search2Result = Search2Result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SimilarRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Similar", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.SimilarRequestBody Body;
        public SimilarRequest() {
        }
        public SimilarRequest(DaldaLor.ContextPlatform.ContextProcessorService.SimilarRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class SimilarRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int maxResults;
        public SimilarRequestBody() {
        }
        public SimilarRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity, int maxResults) {
            this.entity = entity;
            this.maxResults = maxResults;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SimilarResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SimilarResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.SimilarResponseBody Body;
        public SimilarResponse() {
        }
        public SimilarResponse(DaldaLor.ContextPlatform.ContextProcessorService.SimilarResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class SimilarResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool SimilarResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.SimilarResultSet> results;
        public SimilarResponseBody() {
        }
        public SimilarResponseBody(bool SimilarResult, System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.SimilarResultSet> results) {
            this.SimilarResult = SimilarResult;
            this.results = results;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SimilarCount", WrapperNamespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", IsWrapped=true)]
    public partial class SimilarCountRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public System.Guid entityId;
        public SimilarCountRequest() {
        }
        public SimilarCountRequest(System.Guid entityId) {
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SimilarCountResponse", WrapperNamespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", IsWrapped=true)]
    public partial class SimilarCountResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public bool SimilarCountResult;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=1)]
        public double count;
        public SimilarCountResponse() {
        }
        public SimilarCountResponse(bool SimilarCountResult, double count) {
            this.SimilarCountResult = SimilarCountResult;
            this.count = count;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LinkedCount", WrapperNamespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", IsWrapped=true)]
    public partial class LinkedCountRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public System.Guid entityId;
        public LinkedCountRequest() {
        }
        public LinkedCountRequest(System.Guid entityId) {
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LinkedCountResponse", WrapperNamespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", IsWrapped=true)]
    public partial class LinkedCountResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public bool LinkedCountResult;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=1)]
        public double count;
        public LinkedCountResponse() {
        }
        public LinkedCountResponse(bool LinkedCountResult, double count) {
            this.LinkedCountResult = LinkedCountResult;
            this.count = count;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RelatedRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Related", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RelatedRequestBody Body;
        public RelatedRequest() {
        }
        public RelatedRequest(DaldaLor.ContextPlatform.ContextProcessorService.RelatedRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RelatedRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        public RelatedRequestBody() {
        }
        public RelatedRequestBody(System.Guid entityId) {
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RelatedResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RelatedResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RelatedResponseBody Body;
        public RelatedResponse() {
        }
        public RelatedResponse(DaldaLor.ContextPlatform.ContextProcessorService.RelatedResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RelatedResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RelatedResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> relatedEntities;
        public RelatedResponseBody() {
        }
        public RelatedResponseBody(bool RelatedResult, System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> relatedEntities) {
            this.RelatedResult = RelatedResult;
            this.relatedEntities = relatedEntities;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RefreshThumbnailRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RefreshThumbnail", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailRequestBody Body;
        public RefreshThumbnailRequest() {
        }
        public RefreshThumbnailRequest(DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RefreshThumbnailRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string thumbnailUri;
        public RefreshThumbnailRequestBody() {
        }
        public RefreshThumbnailRequestBody(System.Guid entityId, string thumbnailUri) {
            this.entityId = entityId;
            this.thumbnailUri = thumbnailUri;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RefreshThumbnailResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RefreshThumbnailResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailResponseBody Body;
        public RefreshThumbnailResponse() {
        }
        public RefreshThumbnailResponse(DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RefreshThumbnailResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RefreshThumbnailResult;
        public RefreshThumbnailResponseBody() {
        }
        public RefreshThumbnailResponseBody(bool RefreshThumbnailResult) {
            this.RefreshThumbnailResult = RefreshThumbnailResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberPositionRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberPosition", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionRequestBody Body;
        public RememberPositionRequest() {
        }
        public RememberPositionRequest(DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberPositionRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle polygon;
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.DateTime dateCreated;
        public RememberPositionRequestBody() {
        }
        public RememberPositionRequestBody(System.Guid entityId, DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle polygon, System.DateTime dateCreated) {
            this.entityId = entityId;
            this.polygon = polygon;
            this.dateCreated = dateCreated;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberPositionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberPositionResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionResponseBody Body;
        public RememberPositionResponse() {
        }
        public RememberPositionResponse(DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberPositionResponseBody {
        public RememberPositionResponseBody() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberLatestViewRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberLatestView", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewRequestBody Body;
        public RememberLatestViewRequest() {
        }
        public RememberLatestViewRequest(DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberLatestViewRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle area;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string displayName;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string thumbnailUri;
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool userCreated;
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public double zoomFactor;
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public double offsetX;
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public double offsetY;
        public RememberLatestViewRequestBody() {
        }
        public RememberLatestViewRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle area, string displayName, string thumbnailUri, bool userCreated, double zoomFactor, double offsetX, double offsetY) {
            this.area = area;
            this.displayName = displayName;
            this.thumbnailUri = thumbnailUri;
            this.userCreated = userCreated;
            this.zoomFactor = zoomFactor;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberLatestViewResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberLatestViewResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewResponseBody Body;
        public RememberLatestViewResponse() {
        }
        public RememberLatestViewResponse(DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberLatestViewResponseBody {
        public RememberLatestViewResponseBody() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateViewRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateView", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewRequestBody Body;
        public UpdateViewRequest() {
        }
        public UpdateViewRequest(DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class UpdateViewRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid workspaceViewId;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool userPinned;
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.DateTime dateUpdated;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string newDisplayName;
        public UpdateViewRequestBody() {
        }
        public UpdateViewRequestBody(System.Guid workspaceViewId, bool userPinned, System.DateTime dateUpdated, string newDisplayName) {
            this.workspaceViewId = workspaceViewId;
            this.userPinned = userPinned;
            this.dateUpdated = dateUpdated;
            this.newDisplayName = newDisplayName;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateViewResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateViewResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewResponseBody Body;
        public UpdateViewResponse() {
        }
        public UpdateViewResponse(DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class UpdateViewResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool UpdateViewResult;
        public UpdateViewResponseBody() {
        }
        public UpdateViewResponseBody(bool UpdateViewResult) {
            this.UpdateViewResult = UpdateViewResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Update", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.UpdateRequestBody Body;
        public UpdateRequest() {
        }
        public UpdateRequest(DaldaLor.ContextPlatform.ContextProcessorService.UpdateRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class UpdateRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity;
        public UpdateRequestBody() {
        }
        public UpdateRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            this.entity = entity;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.UpdateResponseBody Body;
        public UpdateResponse() {
        }
        public UpdateResponse(DaldaLor.ContextPlatform.ContextProcessorService.UpdateResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class UpdateResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool UpdateResult;
        public UpdateResponseBody() {
        }
        public UpdateResponseBody(bool UpdateResult) {
            this.UpdateResult = UpdateResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPositionsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPositions", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsRequestBody Body;
        public GetPositionsRequest() {
        }
        public GetPositionsRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetPositionsRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        public GetPositionsRequestBody() {
        }
        public GetPositionsRequestBody(System.Guid entityId) {
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPositionsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPositionsResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsResponseBody Body;
        public GetPositionsResponse() {
        }
        public GetPositionsResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetPositionsResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetPositionsResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle> points;
        public GetPositionsResponseBody() {
        }
        public GetPositionsResponseBody(bool GetPositionsResult, System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle> points) {
            this.GetPositionsResult = GetPositionsResult;
            this.points = points;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestPositionRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestPosition", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionRequestBody Body;
        public GetLatestPositionRequest() {
        }
        public GetLatestPositionRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetLatestPositionRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        public GetLatestPositionRequestBody() {
        }
        public GetLatestPositionRequestBody(System.Guid entityId) {
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestPositionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestPositionResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionResponseBody Body;
        public GetLatestPositionResponse() {
        }
        public GetLatestPositionResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetLatestPositionResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetLatestPositionResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position;
        public GetLatestPositionResponseBody() {
        }
        public GetLatestPositionResponseBody(bool GetLatestPositionResult, DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position) {
            this.GetLatestPositionResult = GetLatestPositionResult;
            this.position = position;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestPositionBeforeDateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestPositionBeforeDate", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateRequestBody Body;
        public GetLatestPositionBeforeDateRequest() {
        }
        public GetLatestPositionBeforeDateRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetLatestPositionBeforeDateRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.DateTime beforeDate;
        public GetLatestPositionBeforeDateRequestBody() {
        }
        public GetLatestPositionBeforeDateRequestBody(System.Guid entityId, System.DateTime beforeDate) {
            this.entityId = entityId;
            this.beforeDate = beforeDate;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestPositionBeforeDateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestPositionBeforeDateResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateResponseBody Body;
        public GetLatestPositionBeforeDateResponse() {
        }
        public GetLatestPositionBeforeDateResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetLatestPositionBeforeDateResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetLatestPositionBeforeDateResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position;
        public GetLatestPositionBeforeDateResponseBody() {
        }
        public GetLatestPositionBeforeDateResponseBody(bool GetLatestPositionBeforeDateResult, DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position) {
            this.GetLatestPositionBeforeDateResult = GetLatestPositionBeforeDateResult;
            this.position = position;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestViewRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestView", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewRequestBody Body;
        public GetLatestViewRequest() {
        }
        public GetLatestViewRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetLatestViewRequestBody {
        public GetLatestViewRequestBody() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestViewResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestViewResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewResponseBody Body;
        public GetLatestViewResponse() {
        }
        public GetLatestViewResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetLatestViewResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetLatestViewResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view;
        public GetLatestViewResponseBody() {
        }
        public GetLatestViewResponseBody(bool GetLatestViewResult, DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view) {
            this.GetLatestViewResult = GetLatestViewResult;
            this.view = view;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetTopViewsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTopViews", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsRequestBody Body;
        public GetTopViewsRequest() {
        }
        public GetTopViewsRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetTopViewsRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int quantity;
        public GetTopViewsRequestBody() {
        }
        public GetTopViewsRequestBody(int quantity) {
            this.quantity = quantity;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetTopViewsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTopViewsResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsResponseBody Body;
        public GetTopViewsResponse() {
        }
        public GetTopViewsResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetTopViewsResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetTopViewsResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem> views;
        public GetTopViewsResponseBody() {
        }
        public GetTopViewsResponseBody(bool GetTopViewsResult, System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem> views) {
            this.GetTopViewsResult = GetTopViewsResult;
            this.views = views;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetViewRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetView", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetViewRequestBody Body;
        public GetViewRequest() {
        }
        public GetViewRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetViewRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetViewRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid workspaceViewId;
        public GetViewRequestBody() {
        }
        public GetViewRequestBody(System.Guid workspaceViewId) {
            this.workspaceViewId = workspaceViewId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetViewResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetViewResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetViewResponseBody Body;
        public GetViewResponse() {
        }
        public GetViewResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetViewResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetViewResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetViewResult;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view;
        public GetViewResponseBody() {
        }
        public GetViewResponseBody(bool GetViewResult, DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view) {
            this.GetViewResult = GetViewResult;
            this.view = view;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetViewBeforeViewRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetViewBeforeView", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewRequestBody Body;
        public GetViewBeforeViewRequest() {
        }
        public GetViewBeforeViewRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetViewBeforeViewRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid workspaceViewBeforeId;
        public GetViewBeforeViewRequestBody() {
        }
        public GetViewBeforeViewRequestBody(System.Guid workspaceViewBeforeId) {
            this.workspaceViewBeforeId = workspaceViewBeforeId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberThumbnailRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberThumbnail", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailRequestBody Body;
        public RememberThumbnailRequest() {
        }
        public RememberThumbnailRequest(DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetTriplesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTriplesResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesResponseBody Body;
        public GetTriplesResponse() {
        }
        public GetTriplesResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RenameRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Rename", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RenameRequestBody Body;
        public RenameRequest() {
        }
        public RenameRequest(DaldaLor.ContextPlatform.ContextProcessorService.RenameRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RenameResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RenameResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RenameResponseBody Body;
        public RenameResponse() {
        }
        public RenameResponse(DaldaLor.ContextPlatform.ContextProcessorService.RenameResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        public GetRequestBody() {
        }
        public GetRequestBody(System.Guid entityId) {
            this.entityId = entityId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEntitiesWithinTemporaryViewportRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEntitiesWithinTemporaryViewport", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportRequestBody Body;
        public GetEntitiesWithinTemporaryViewportRequest() {
        }
        public GetEntitiesWithinTemporaryViewportRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetEntitiesWithinTemporaryViewportRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle viewport;
        public GetEntitiesWithinTemporaryViewportRequestBody() {
        }
        public GetEntitiesWithinTemporaryViewportRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle viewport) {
            this.viewport = viewport;
        }
    }
}
