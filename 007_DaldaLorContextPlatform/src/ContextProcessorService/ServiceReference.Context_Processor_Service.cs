namespace DaldaLor.ContextPlatform.ContextProcessorService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetViewBeforeViewResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetViewBeforeViewResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewResponseBody Body;
        
        public GetViewBeforeViewResponse() {
        }
        
        public GetViewBeforeViewResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetViewBeforeViewResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetViewBeforeViewResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view;
        
        public GetViewBeforeViewResponseBody() {
        }
        
        public GetViewBeforeViewResponseBody(bool GetViewBeforeViewResult, DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view) {
            this.GetViewBeforeViewResult = GetViewBeforeViewResult;
            this.view = view;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetViewAfterViewRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetViewAfterView", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewRequestBody Body;
        
        public GetViewAfterViewRequest() {
        }
        
        public GetViewAfterViewRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetViewAfterViewRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid workspaceViewAfterId;
        
        public GetViewAfterViewRequestBody() {
        }
        
        public GetViewAfterViewRequestBody(System.Guid workspaceViewAfterId) {
            this.workspaceViewAfterId = workspaceViewAfterId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetViewAfterViewResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetViewAfterViewResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewResponseBody Body;
        
        public GetViewAfterViewResponse() {
        }
        
        public GetViewAfterViewResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetViewAfterViewResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetViewAfterViewResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view;
        
        public GetViewAfterViewResponseBody() {
        }
        
        public GetViewAfterViewResponseBody(bool GetViewAfterViewResult, DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view) {
            this.GetViewAfterViewResult = GetViewAfterViewResult;
            this.view = view;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEntitiesWithinViewportByIdRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEntitiesWithinViewportById", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdRequestBody Body;
        
        public GetEntitiesWithinViewportByIdRequest() {
        }
        
        public GetEntitiesWithinViewportByIdRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetEntitiesWithinViewportByIdRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid workspaceViewId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.DateTime dateBefore;
        
        public GetEntitiesWithinViewportByIdRequestBody() {
        }
        
        public GetEntitiesWithinViewportByIdRequestBody(System.Guid workspaceViewId, System.DateTime dateBefore) {
            this.workspaceViewId = workspaceViewId;
            this.dateBefore = dateBefore;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEntitiesWithinViewportByIdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEntitiesWithinViewportByIdResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdResponseBody Body;
        
        public GetEntitiesWithinViewportByIdResponse() {
        }
        
        public GetEntitiesWithinViewportByIdResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetEntitiesWithinViewportByIdResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetEntitiesWithinViewportByIdResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> entities;
        
        public GetEntitiesWithinViewportByIdResponseBody() {
        }
        
        public GetEntitiesWithinViewportByIdResponseBody(bool GetEntitiesWithinViewportByIdResult, System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> entities) {
            this.GetEntitiesWithinViewportByIdResult = GetEntitiesWithinViewportByIdResult;
            this.entities = entities;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberThumbnailRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Nullable<System.Guid> entityId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public byte[] array;
        
        public RememberThumbnailRequestBody() {
        }
        
        public RememberThumbnailRequestBody(System.Nullable<System.Guid> entityId, byte[] array) {
            this.entityId = entityId;
            this.array = array;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RememberThumbnailResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RememberThumbnailResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailResponseBody Body;
        
        public RememberThumbnailResponse() {
        }
        
        public RememberThumbnailResponse(DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RememberThumbnailResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RememberThumbnailResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string thumbnailUri;
        
        public RememberThumbnailResponseBody() {
        }
        
        public RememberThumbnailResponseBody(bool RememberThumbnailResult, string thumbnailUri) {
            this.RememberThumbnailResult = RememberThumbnailResult;
            this.thumbnailUri = thumbnailUri;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetTriplesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTriples", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesRequestBody Body;
        
        public GetTriplesRequest() {
        }
        
        public GetTriplesRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetTriplesRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        
        public GetTriplesRequestBody() {
        }
        
        public GetTriplesRequestBody(System.Guid entityId) {
            this.entityId = entityId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetTriplesResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetTriplesResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple> triples;
        
        public GetTriplesResponseBody() {
        }
        
        public GetTriplesResponseBody(bool GetTriplesResult, System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple> triples) {
            this.GetTriplesResult = GetTriplesResult;
            this.triples = triples;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class RenameRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string displayName;
        
        public RenameRequestBody() {
        }
        
        public RenameRequestBody(System.Guid entityId, string displayName) {
            this.entityId = entityId;
            this.displayName = displayName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class RenameResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool RenameResult;
        
        public RenameResponseBody() {
        }
        
        public RenameResponseBody(bool RenameResult) {
            this.RenameResult = RenameResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Get", Namespace="http://contextprocessor.example/services/contextprocessorservice/v" +
            "1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetRequestBody Body;
        
        public GetRequest() {
        }
        
        public GetRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/" +
            "v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetResponseBody Body;
        
        public GetResponse() {
        }
        
        public GetResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity;
        
        public GetResponseBody() {
        }
        
        public GetResponseBody(bool GetResult, DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            this.GetResult = GetResult;
            this.entity = entity;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEntitiesWithinTemporaryViewportResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEntitiesWithinTemporaryViewportResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportResponseBody Body;
        
        public GetEntitiesWithinTemporaryViewportResponse() {
        }
        
        public GetEntitiesWithinTemporaryViewportResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetEntitiesWithinTemporaryViewportResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> entities;
        
        public GetEntitiesWithinTemporaryViewportResponseBody() {
        }
        
        public GetEntitiesWithinTemporaryViewportResponseBody(System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> entities) {
            this.entities = entities;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEntitiesWithinTemporaryViewportBeforeDateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEntitiesWithinTemporaryViewportBeforeDate", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateRequestBody Body;
        
        public GetEntitiesWithinTemporaryViewportBeforeDateRequest() {
        }
        
        public GetEntitiesWithinTemporaryViewportBeforeDateRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetEntitiesWithinTemporaryViewportBeforeDateRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle viewport;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.DateTime dateBefore;
        
        public GetEntitiesWithinTemporaryViewportBeforeDateRequestBody() {
        }
        
        public GetEntitiesWithinTemporaryViewportBeforeDateRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle viewport, System.DateTime dateBefore) {
            this.viewport = viewport;
            this.dateBefore = dateBefore;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEntitiesWithinTemporaryViewportBeforeDateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEntitiesWithinTemporaryViewportBeforeDateResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateResponseBody Body;
        
        public GetEntitiesWithinTemporaryViewportBeforeDateResponse() {
        }
        
        public GetEntitiesWithinTemporaryViewportBeforeDateResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetEntitiesWithinTemporaryViewportBeforeDateResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> entities;
        
        public GetEntitiesWithinTemporaryViewportBeforeDateResponseBody() {
        }
        
        public GetEntitiesWithinTemporaryViewportBeforeDateResponseBody(System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> entities) {
            this.entities = entities;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetIntersectedEntitiesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetIntersectedEntities", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesRequestBody Body;
        
        public GetIntersectedEntitiesRequest() {
        }
        
        public GetIntersectedEntitiesRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetIntersectedEntitiesRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position;
        
        public GetIntersectedEntitiesRequestBody() {
        }
        
        public GetIntersectedEntitiesRequestBody(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position) {
            this.position = position;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetIntersectedEntitiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetIntersectedEntitiesResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesResponseBody Body;
        
        public GetIntersectedEntitiesResponse() {
        }
        
        public GetIntersectedEntitiesResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public partial class GetIntersectedEntitiesResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetIntersectedEntitiesResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public DaldaLor.ContextPlatform.ContextProcessorService.ArrayOfGuid entitiesIds;
        
        public GetIntersectedEntitiesResponseBody() {
        }
        
        public GetIntersectedEntitiesResponseBody(bool GetIntersectedEntitiesResult, DaldaLor.ContextPlatform.ContextProcessorService.ArrayOfGuid entitiesIds) {
            this.GetIntersectedEntitiesResult = GetIntersectedEntitiesResult;
            this.entitiesIds = entitiesIds;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetIntersectedEntitiesBeforeDateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetIntersectedEntitiesBeforeDate", Namespace="http://contextprocessor.example/services/contextprocessorservice" +
            "/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateRequestBody Body;
        
        public GetIntersectedEntitiesBeforeDateRequest() {
        }
        
        public GetIntersectedEntitiesBeforeDateRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateRequestBody Body) {
            this.Body = Body;
        }
    }
}
