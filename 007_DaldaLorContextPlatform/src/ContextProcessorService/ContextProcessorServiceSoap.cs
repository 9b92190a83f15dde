namespace DaldaLor.ContextPlatform.ContextProcessorService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", ConfigurationName="ContextProcessorService.ContextProcessorServiceSoap")]
    public interface ContextProcessorServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/TreatAs", ReplyAction="*")]
        TreatAsResponse TreatAs(TreatAsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/TreatAs", ReplyAction="*")]
        System.Threading.Tasks.Task<TreatAsResponse> TreatAsAsync(TreatAsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/SaveUncPath", ReplyAction="*")]
        SaveUncPathResponse SaveUncPath(SaveUncPathRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/SaveUncPath", ReplyAction="*")]
        System.Threading.Tasks.Task<SaveUncPathResponse> SaveUncPathAsync(SaveUncPathRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/UpdateFile", ReplyAction="*")]
        UpdateFileResponse UpdateFile(UpdateFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/UpdateFile", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateFileResponse> UpdateFileAsync(UpdateFileRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/ToggleStarSticker", ReplyAction="*")]
        bool ToggleStarSticker(System.Guid entityId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/ToggleStarSticker", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> ToggleStarStickerAsync(System.Guid entityId);

        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetActions", ReplyAction="*")]
        GetActionsResponse GetActions(GetActionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetActions", ReplyAction="*")]
        System.Threading.Tasks.Task<GetActionsResponse> GetActionsAsync(GetActionsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetAll", ReplyAction="*")]
        GetAllResponse GetAll(GetAllRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetAll", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAllResponse> GetAllAsync(GetAllRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetAllAvailableMinimapItems", ReplyAction="*")]
        GetAllAvailableMinimapItemsResponse GetAllAvailableMinimapItems(GetAllAvailableMinimapItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetAllAvailableMinimapItems", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAllAvailableMinimapItemsResponse> GetAllAvailableMinimapItemsAsync(GetAllAvailableMinimapItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetAllMinimapItems", ReplyAction="*")]
        GetAllMinimapItemsResponse GetAllMinimapItems(GetAllMinimapItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetAllMinimapItems", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAllMinimapItemsResponse> GetAllMinimapItemsAsync(GetAllMinimapItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetMinimapItem", ReplyAction="*")]
        GetMinimapItemResponse GetMinimapItem(GetMinimapItemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetMinimapItem", ReplyAction="*")]
        System.Threading.Tasks.Task<GetMinimapItemResponse> GetMinimapItemAsync(GetMinimapItemRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RecordCreateAction", ReplyAction="*")]
        bool RecordCreateAction(System.Guid entityId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RecordCreateAction", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> RecordCreateActionAsync(System.Guid entityId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Remember", ReplyAction="*")]
        RememberResponse Remember(RememberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Remember", ReplyAction="*")]
        System.Threading.Tasks.Task<RememberResponse> RememberAsync(RememberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberFile", ReplyAction="*")]
        RememberFileResponse RememberFile(RememberFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberFile", ReplyAction="*")]
        System.Threading.Tasks.Task<RememberFileResponse> RememberFileAsync(RememberFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberWithThumbnail", ReplyAction="*")]
        RememberWithThumbnailResponse RememberWithThumbnail(RememberWithThumbnailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberWithThumbnail", ReplyAction="*")]
        System.Threading.Tasks.Task<RememberWithThumbnailResponse> RememberWithThumbnailAsync(RememberWithThumbnailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Publish", ReplyAction="*")]
        PublishResponse Publish(PublishRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Publish", ReplyAction="*")]
        System.Threading.Tasks.Task<PublishResponse> PublishAsync(PublishRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberWebPage", ReplyAction="*")]
        RememberWebPageResponse RememberWebPage(RememberWebPageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberWebPage", ReplyAction="*")]
        System.Threading.Tasks.Task<RememberWebPageResponse> RememberWebPageAsync(RememberWebPageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberWebPageDetails", ReplyAction="*")]
        RememberWebPageDetailsResponse RememberWebPageDetails(RememberWebPageDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberWebPageDetails", ReplyAction="*")]
        System.Threading.Tasks.Task<RememberWebPageDetailsResponse> RememberWebPageDetailsAsync(RememberWebPageDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/PublishTriple", ReplyAction="*")]
        PublishTripleResponse PublishTriple(PublishTripleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/PublishTriple", ReplyAction="*")]
        System.Threading.Tasks.Task<PublishTripleResponse> PublishTripleAsync(PublishTripleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/UpdateTriple", ReplyAction="*")]
        UpdateTripleResponse UpdateTriple(UpdateTripleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/UpdateTriple", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateTripleResponse> UpdateTripleAsync(UpdateTripleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/ForgetTriple", ReplyAction="*")]
        ForgetTripleResponse ForgetTriple(ForgetTripleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/ForgetTriple", ReplyAction="*")]
        System.Threading.Tasks.Task<ForgetTripleResponse> ForgetTripleAsync(ForgetTripleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Forget", ReplyAction="*")]
        ForgetResponse Forget(ForgetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Forget", ReplyAction="*")]
        System.Threading.Tasks.Task<ForgetResponse> ForgetAsync(ForgetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetData", ReplyAction="*")]
        GetDataResponse GetData(GetDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetData", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDataResponse> GetDataAsync(GetDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberEntityOpenedAction", ReplyAction="*")]
        RememberEntityOpenedActionResponse RememberEntityOpenedAction(RememberEntityOpenedActionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberEntityOpenedAction", ReplyAction="*")]
        System.Threading.Tasks.Task<RememberEntityOpenedActionResponse> RememberEntityOpenedActionAsync(RememberEntityOpenedActionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/ForgetAll", ReplyAction="*")]
        bool ForgetAll();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/ForgetAll", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> ForgetAllAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Link", ReplyAction="*")]
        LinkResponse Link(LinkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Link", ReplyAction="*")]
        System.Threading.Tasks.Task<LinkResponse> LinkAsync(LinkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberLinkLabel", ReplyAction="*")]
        RememberLinkLabelResponse RememberLinkLabel(RememberLinkLabelRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberLinkLabel", ReplyAction="*")]
        System.Threading.Tasks.Task<RememberLinkLabelResponse> RememberLinkLabelAsync(RememberLinkLabelRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Search", ReplyAction="*")]
        SearchResponse Search(SearchRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Search", ReplyAction="*")]
        System.Threading.Tasks.Task<SearchResponse> SearchAsync(SearchRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Search2", ReplyAction="*")]
        Search2Response Search2(Search2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Search2", ReplyAction="*")]
        System.Threading.Tasks.Task<Search2Response> Search2Async(Search2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Similar", ReplyAction="*")]
        SimilarResponse Similar(SimilarRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Similar", ReplyAction="*")]
        System.Threading.Tasks.Task<SimilarResponse> SimilarAsync(SimilarRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/SimilarCount", ReplyAction="*")]
        SimilarCountResponse SimilarCount(SimilarCountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/SimilarCount", ReplyAction="*")]
        System.Threading.Tasks.Task<SimilarCountResponse> SimilarCountAsync(SimilarCountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/LinkedCount", ReplyAction="*")]
        LinkedCountResponse LinkedCount(LinkedCountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/LinkedCount", ReplyAction="*")]
        System.Threading.Tasks.Task<LinkedCountResponse> LinkedCountAsync(LinkedCountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Related", ReplyAction="*")]
        RelatedResponse Related(RelatedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Related", ReplyAction="*")]
        System.Threading.Tasks.Task<RelatedResponse> RelatedAsync(RelatedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RefreshThumbnail", ReplyAction="*")]
        RefreshThumbnailResponse RefreshThumbnail(RefreshThumbnailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RefreshThumbnail", ReplyAction="*")]
        System.Threading.Tasks.Task<RefreshThumbnailResponse> RefreshThumbnailAsync(RefreshThumbnailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberPosition", ReplyAction="*")]
        RememberPositionResponse RememberPosition(RememberPositionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberPosition", ReplyAction="*")]
        System.Threading.Tasks.Task<RememberPositionResponse> RememberPositionAsync(RememberPositionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberLatestView", ReplyAction="*")]
        RememberLatestViewResponse RememberLatestView(RememberLatestViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberLatestView", ReplyAction="*")]
        System.Threading.Tasks.Task<RememberLatestViewResponse> RememberLatestViewAsync(RememberLatestViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/UpdateView", ReplyAction="*")]
        UpdateViewResponse UpdateView(UpdateViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/UpdateView", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateViewResponse> UpdateViewAsync(UpdateViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Update", ReplyAction="*")]
        UpdateResponse Update(UpdateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Update", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateResponse> UpdateAsync(UpdateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetPositions", ReplyAction="*")]
        GetPositionsResponse GetPositions(GetPositionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetPositions", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPositionsResponse> GetPositionsAsync(GetPositionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetLatestPosition", ReplyAction="*")]
        GetLatestPositionResponse GetLatestPosition(GetLatestPositionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetLatestPosition", ReplyAction="*")]
        System.Threading.Tasks.Task<GetLatestPositionResponse> GetLatestPositionAsync(GetLatestPositionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetLatestPositionBeforeDate", ReplyAction="*")]
        GetLatestPositionBeforeDateResponse GetLatestPositionBeforeDate(GetLatestPositionBeforeDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetLatestPositionBeforeDate", ReplyAction="*")]
        System.Threading.Tasks.Task<GetLatestPositionBeforeDateResponse> GetLatestPositionBeforeDateAsync(GetLatestPositionBeforeDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetLatestView", ReplyAction="*")]
        GetLatestViewResponse GetLatestView(GetLatestViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetLatestView", ReplyAction="*")]
        System.Threading.Tasks.Task<GetLatestViewResponse> GetLatestViewAsync(GetLatestViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetTopViews", ReplyAction="*")]
        GetTopViewsResponse GetTopViews(GetTopViewsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetTopViews", ReplyAction="*")]
        System.Threading.Tasks.Task<GetTopViewsResponse> GetTopViewsAsync(GetTopViewsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetView", ReplyAction="*")]
        GetViewResponse GetView(GetViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetView", ReplyAction="*")]
        System.Threading.Tasks.Task<GetViewResponse> GetViewAsync(GetViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetViewBeforeView", ReplyAction="*")]
        GetViewBeforeViewResponse GetViewBeforeView(GetViewBeforeViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetViewBeforeView", ReplyAction="*")]
        System.Threading.Tasks.Task<GetViewBeforeViewResponse> GetViewBeforeViewAsync(GetViewBeforeViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetViewAfterView", ReplyAction="*")]
        GetViewAfterViewResponse GetViewAfterView(GetViewAfterViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetViewAfterView", ReplyAction="*")]
        System.Threading.Tasks.Task<GetViewAfterViewResponse> GetViewAfterViewAsync(GetViewAfterViewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetEntitiesWithinViewportById", ReplyAction="*")]
        GetEntitiesWithinViewportByIdResponse GetEntitiesWithinViewportById(GetEntitiesWithinViewportByIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetEntitiesWithinViewportById", ReplyAction="*")]
        System.Threading.Tasks.Task<GetEntitiesWithinViewportByIdResponse> GetEntitiesWithinViewportByIdAsync(GetEntitiesWithinViewportByIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberThumbnail", ReplyAction="*")]
        RememberThumbnailResponse RememberThumbnail(RememberThumbnailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/RememberThumbnail", ReplyAction="*")]
        System.Threading.Tasks.Task<RememberThumbnailResponse> RememberThumbnailAsync(RememberThumbnailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetTriples", ReplyAction="*")]
        GetTriplesResponse GetTriples(GetTriplesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetTriples", ReplyAction="*")]
        System.Threading.Tasks.Task<GetTriplesResponse> GetTriplesAsync(GetTriplesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Rename", ReplyAction="*")]
        RenameResponse Rename(RenameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Rename", ReplyAction="*")]
        System.Threading.Tasks.Task<RenameResponse> RenameAsync(RenameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Get", ReplyAction="*")]
        GetResponse Get(GetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Get", ReplyAction="*")]
        System.Threading.Tasks.Task<GetResponse> GetAsync(GetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Count", ReplyAction="*")]
        int Count();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/Count", ReplyAction="*")]
        System.Threading.Tasks.Task<int> CountAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetEntitiesWithinTemporaryViewport", ReplyAction="*")]
        GetEntitiesWithinTemporaryViewportResponse GetEntitiesWithinTemporaryViewport(GetEntitiesWithinTemporaryViewportRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetEntitiesWithinTemporaryViewport", ReplyAction="*")]
        System.Threading.Tasks.Task<GetEntitiesWithinTemporaryViewportResponse> GetEntitiesWithinTemporaryViewportAsync(GetEntitiesWithinTemporaryViewportRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetEntitiesWithinTemporaryViewportBeforeDate", ReplyAction="*")]
        GetEntitiesWithinTemporaryViewportBeforeDateResponse GetEntitiesWithinTemporaryViewportBeforeDate(GetEntitiesWithinTemporaryViewportBeforeDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetEntitiesWithinTemporaryViewportBeforeDate", ReplyAction="*")]
        System.Threading.Tasks.Task<GetEntitiesWithinTemporaryViewportBeforeDateResponse> GetEntitiesWithinTemporaryViewportBeforeDateAsync(GetEntitiesWithinTemporaryViewportBeforeDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetIntersectedEntities", ReplyAction="*")]
        GetIntersectedEntitiesResponse GetIntersectedEntities(GetIntersectedEntitiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetIntersectedEntities", ReplyAction="*")]
        System.Threading.Tasks.Task<GetIntersectedEntitiesResponse> GetIntersectedEntitiesAsync(GetIntersectedEntitiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetIntersectedEntitiesBeforeDate", ReplyAction="*")]
        GetIntersectedEntitiesBeforeDateResponse GetIntersectedEntitiesBeforeDate(GetIntersectedEntitiesBeforeDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetIntersectedEntitiesBeforeDate", ReplyAction="*")]
        System.Threading.Tasks.Task<GetIntersectedEntitiesBeforeDateResponse> GetIntersectedEntitiesBeforeDateAsync(GetIntersectedEntitiesBeforeDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetKeyphrases", ReplyAction="*")]
        GetKeyphrasesResponse GetKeyphrases(GetKeyphrasesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetKeyphrases", ReplyAction="*")]
        System.Threading.Tasks.Task<GetKeyphrasesResponse> GetKeyphrasesAsync(GetKeyphrasesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetByIdentityId", ReplyAction="*")]
        GetByIdentityIdResponse GetByIdentityId(GetByIdentityIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetByIdentityId", ReplyAction="*")]
        System.Threading.Tasks.Task<GetByIdentityIdResponse> GetByIdentityIdAsync(GetByIdentityIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetIdentityIdById", ReplyAction="*")]
        GetIdentityIdByIdResponse GetIdentityIdById(GetIdentityIdByIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://contextprocessor.example/services/contextprocessorservice/v1" +
            ".0/GetIdentityIdById", ReplyAction="*")]
        System.Threading.Tasks.Task<GetIdentityIdByIdResponse> GetIdentityIdByIdAsync(GetIdentityIdByIdRequest request);
    }
}
