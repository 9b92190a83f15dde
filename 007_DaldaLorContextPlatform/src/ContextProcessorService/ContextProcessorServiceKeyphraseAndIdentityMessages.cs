namespace DaldaLor.ContextPlatform.ContextProcessorService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorserv" +
        "ice/v1.0")]
    public class GetIntersectedEntitiesBeforeDateRequestBody
    {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public StorageRectangle position;

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.DateTime beforeDate;

        public GetIntersectedEntitiesBeforeDateRequestBody()
        {
        }

        public GetIntersectedEntitiesBeforeDateRequestBody(StorageRectangle position, System.DateTime beforeDate)
        {
            this.position = position;
            this.beforeDate = beforeDate;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public class GetIntersectedEntitiesBeforeDateResponseBody
    {

        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public bool GetIntersectedEntitiesBeforeDateResult;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 1)]
        public ArrayOfGuid entitiesIds;

        public GetIntersectedEntitiesBeforeDateResponseBody()
        {
        }

        public GetIntersectedEntitiesBeforeDateResponseBody(bool GetIntersectedEntitiesBeforeDateResult, ArrayOfGuid entitiesIds)
        {
            this.GetIntersectedEntitiesBeforeDateResult = GetIntersectedEntitiesBeforeDateResult;
            this.entitiesIds = entitiesIds;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetIntersectedEntitiesBeforeDateResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetIntersectedEntitiesBeforeDateResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateResponseBody Body;

        public GetIntersectedEntitiesBeforeDateResponse()
        {
        }

        public GetIntersectedEntitiesBeforeDateResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorserv" +
        "ice/v1.0")]
    public class GetKeyphrasesRequestBody
    {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid entityId;

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int count;

        public GetKeyphrasesRequestBody()
        {
        }

        public GetKeyphrasesRequestBody(System.Guid entityId, int count)
        {
            this.entityId = entityId;
            this.count = count;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetKeyphrasesRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetKeyphrases", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesRequestBody Body;

        public GetKeyphrasesRequest()
        {
        }

        public GetKeyphrasesRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorserv" +
        "ice/v1.0")]
    public class GetKeyphrasesResponseBody
    {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetKeyphrasesResult;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public System.Collections.ObjectModel.ObservableCollection<Keyphrase> keyphrases;

        public GetKeyphrasesResponseBody()
        {
        }

        public GetKeyphrasesResponseBody(bool GetKeyphrasesResult, System.Collections.ObjectModel.ObservableCollection<Keyphrase> keyphrases)
        {
            this.GetKeyphrasesResult = GetKeyphrasesResult;
            this.keyphrases = keyphrases;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetKeyphrasesResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetKeyphrasesResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesResponseBody Body;

        public GetKeyphrasesResponse()
        {
        }

        public GetKeyphrasesResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorserv" +
        "ice/v1.0")]
    public class GetByIdentityIdRequestBody
    {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int identityId;

        public GetByIdentityIdRequestBody()
        {
        }

        public GetByIdentityIdRequestBody(int identityId)
        {
            this.identityId = identityId;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetByIdentityIdRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetByIdentityId", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdRequestBody Body;

        public GetByIdentityIdRequest()
        {
        }

        public GetByIdentityIdRequest(DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorserv" +
        "ice/v1.0")]
    public class GetByIdentityIdResponseBody
    {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool GetByIdentityIdResult;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public InformationEntity entity;

        public GetByIdentityIdResponseBody()
        {
        }

        public GetByIdentityIdResponseBody(bool GetByIdentityIdResult, InformationEntity entity)
        {
            this.GetByIdentityIdResult = GetByIdentityIdResult;
            this.entity = entity;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetByIdentityIdResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetByIdentityIdResponse", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", Order=0)]
        public DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdResponseBody Body;

        public GetByIdentityIdResponse()
        {
        }

        public GetByIdentityIdResponse(DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetIdentityIdById", WrapperNamespace = "http://contextprocessor.example/services/contextprocessorservice/v1.0" +
        "", IsWrapped = true)]
    public class GetIdentityIdByIdRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://contextprocessor.example/services/contextprocessorserv" +
            "ice/v1.0", Order=0)]
        public System.Guid entityId;

        public GetIdentityIdByIdRequest()
        {
        }

        public GetIdentityIdByIdRequest(System.Guid entityId)
        {
            this.entityId = entityId;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetIdentityIdByIdResponse", WrapperNamespace = "http://contextprocessor.example/services/contextprocessorservice/v1.0" +
        "", IsWrapped = true)]
    public class GetIdentityIdByIdResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://contextprocessor.example/services/contextprocessorserv" +
            "ice/v1.0", Order=0)]
        public bool GetIdentityIdByIdResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://contextprocessor.example/services/contextprocessorserv" +
            "ice/v1.0", Order=1)]
        public int identityId;

        public GetIdentityIdByIdResponse()
        {
        }

        public GetIdentityIdByIdResponse(bool GetIdentityIdByIdResult, int identityId)
        {
            this.GetIdentityIdByIdResult = GetIdentityIdByIdResult;
            this.identityId = identityId;
        }
    }
}
