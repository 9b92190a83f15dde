namespace DaldaLor.ContextPlatform.ContextProcessorService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ContextProcessorServiceSoapClient : System.ServiceModel.ClientBase<ContextProcessorServiceSoap>, ContextProcessorServiceSoap {
        
        public ContextProcessorServiceSoapClient() {
        }
        
        public ContextProcessorServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ContextProcessorServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ContextProcessorServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ContextProcessorServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.TreatAsResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.TreatAs(DaldaLor.ContextPlatform.ContextProcessorService.TreatAsRequest request) {
            return base.Channel.TreatAs(request);
        }
        
        public bool TreatAs(System.Guid entityId, string meaning) {
            DaldaLor.ContextPlatform.ContextProcessorService.TreatAsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.TreatAsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.TreatAsRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.meaning = meaning;
            DaldaLor.ContextPlatform.ContextProcessorService.TreatAsResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).TreatAs(inValue);
            return retVal.Body.TreatAsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.TreatAsResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.TreatAsAsync(DaldaLor.ContextPlatform.ContextProcessorService.TreatAsRequest request) {
            return base.Channel.TreatAsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.TreatAsResponse> TreatAsAsync(System.Guid entityId, string meaning) {
            DaldaLor.ContextPlatform.ContextProcessorService.TreatAsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.TreatAsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.TreatAsRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.meaning = meaning;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).TreatAsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.SaveUncPath(DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathRequest request) {
            return base.Channel.SaveUncPath(request);
        }
        
        public bool SaveUncPath(System.Guid entityId, out string errorMessage) {
            DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathRequestBody();
            inValue.Body.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).SaveUncPath(inValue);
            errorMessage = retVal.Body.errorMessage;
            return retVal.Body.SaveUncPathResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.SaveUncPathAsync(DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathRequest request) {
            return base.Channel.SaveUncPathAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathResponse> SaveUncPathAsync(System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.SaveUncPathRequestBody();
            inValue.Body.entityId = entityId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).SaveUncPathAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.UpdateFile(DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileRequest request) {
            return base.Channel.UpdateFile(request);
        }
        
        public bool UpdateFile(System.Guid entityId, byte[] fileDataArray, string encoding, out string updatedLocalUri) {
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.fileDataArray = fileDataArray;
            inValue.Body.encoding = encoding;
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).UpdateFile(inValue);
            updatedLocalUri = retVal.Body.updatedLocalUri;
            return retVal.Body.UpdateFileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.UpdateFileAsync(DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileRequest request) {
            return base.Channel.UpdateFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileResponse> UpdateFileAsync(System.Guid entityId, byte[] fileDataArray, string encoding) {
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateFileRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.fileDataArray = fileDataArray;
            inValue.Body.encoding = encoding;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).UpdateFileAsync(inValue);
        }
        
        public bool ToggleStarSticker(System.Guid entityId) {
            return base.Channel.ToggleStarSticker(entityId);
        }
        
        public System.Threading.Tasks.Task<bool> ToggleStarStickerAsync(System.Guid entityId) {
            return base.Channel.ToggleStarStickerAsync(entityId);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetActionsResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetActions(DaldaLor.ContextPlatform.ContextProcessorService.GetActionsRequest request) {
            return base.Channel.GetActions(request);
        }
        
        public bool GetActions(System.Guid entityId, out System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.StorageAction> actions) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetActionsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetActionsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetActionsRequestBody();
            inValue.Body.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetActionsResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetActions(inValue);
            actions = retVal.Body.actions;
            return retVal.Body.GetActionsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetActionsResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetActionsAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetActionsRequest request) {
            return base.Channel.GetActionsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetActionsResponse> GetActionsAsync(System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetActionsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetActionsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetActionsRequestBody();
            inValue.Body.entityId = entityId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetActionsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetAllResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetAll(DaldaLor.ContextPlatform.ContextProcessorService.GetAllRequest request) {
            return base.Channel.GetAll(request);
        }
        
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> GetAll() {
            DaldaLor.ContextPlatform.ContextProcessorService.GetAllRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllRequestBody();
            DaldaLor.ContextPlatform.ContextProcessorService.GetAllResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetAll(inValue);
            return retVal.Body.GetAllResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetAllResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetAllAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetAllRequest request) {
            return base.Channel.GetAllAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetAllResponse> GetAllAsync() {
            DaldaLor.ContextPlatform.ContextProcessorService.GetAllRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllRequestBody();
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetAllAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetAllAvailableMinimapItems(DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsRequest request) {
            return base.Channel.GetAllAvailableMinimapItems(request);
        }
        
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.MinimapItem> GetAllAvailableMinimapItems() {
            DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsRequestBody();
            DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetAllAvailableMinimapItems(inValue);
            return retVal.Body.GetAllAvailableMinimapItemsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetAllAvailableMinimapItemsAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsRequest request) {
            return base.Channel.GetAllAvailableMinimapItemsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsResponse> GetAllAvailableMinimapItemsAsync() {
            DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllAvailableMinimapItemsRequestBody();
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetAllAvailableMinimapItemsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetAllMinimapItems(DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsRequest request) {
            return base.Channel.GetAllMinimapItems(request);
        }
        
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.MinimapItem> GetAllMinimapItems() {
            DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsRequestBody();
            DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetAllMinimapItems(inValue);
            return retVal.Body.GetAllMinimapItemsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetAllMinimapItemsAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsRequest request) {
            return base.Channel.GetAllMinimapItemsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsResponse> GetAllMinimapItemsAsync() {
            DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetAllMinimapItemsRequestBody();
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetAllMinimapItemsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetMinimapItem(DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemRequest request) {
            return base.Channel.GetMinimapItem(request);
        }
        
        public bool GetMinimapItem(System.Guid entityId, out DaldaLor.ContextPlatform.ContextProcessorService.MinimapItem minimapItem) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemRequestBody();
            inValue.Body.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetMinimapItem(inValue);
            minimapItem = retVal.Body.minimapItem;
            return retVal.Body.GetMinimapItemResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetMinimapItemAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemRequest request) {
            return base.Channel.GetMinimapItemAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemResponse> GetMinimapItemAsync(System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetMinimapItemRequestBody();
            inValue.Body.entityId = entityId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetMinimapItemAsync(inValue);
        }
        
        public bool RecordCreateAction(System.Guid entityId) {
            return base.Channel.RecordCreateAction(entityId);
        }
        
        public System.Threading.Tasks.Task<bool> RecordCreateActionAsync(System.Guid entityId) {
            return base.Channel.RecordCreateActionAsync(entityId);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RememberResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Remember(DaldaLor.ContextPlatform.ContextProcessorService.RememberRequest request) {
            return base.Channel.Remember(request);
        }
        
        public bool Remember(string filePath, System.DateTime dateCreated, out DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberRequestBody();
            inValue.Body.filePath = filePath;
            inValue.Body.dateCreated = dateCreated;
            DaldaLor.ContextPlatform.ContextProcessorService.RememberResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Remember(inValue);
            entity = retVal.Body.entity;
            return retVal.Body.RememberResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberAsync(DaldaLor.ContextPlatform.ContextProcessorService.RememberRequest request) {
            return base.Channel.RememberAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberResponse> RememberAsync(string filePath, System.DateTime dateCreated) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberRequestBody();
            inValue.Body.filePath = filePath;
            inValue.Body.dateCreated = dateCreated;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RememberFileResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberFile(DaldaLor.ContextPlatform.ContextProcessorService.RememberFileRequest request) {
            return base.Channel.RememberFile(request);
        }
        
        public bool RememberFile(string filePath, bool asCopy, out string LocalUri) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberFileRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberFileRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberFileRequestBody();
            inValue.Body.filePath = filePath;
            inValue.Body.asCopy = asCopy;
            DaldaLor.ContextPlatform.ContextProcessorService.RememberFileResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberFile(inValue);
            LocalUri = retVal.Body.LocalUri;
            return retVal.Body.RememberFileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberFileResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberFileAsync(DaldaLor.ContextPlatform.ContextProcessorService.RememberFileRequest request) {
            return base.Channel.RememberFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberFileResponse> RememberFileAsync(string filePath, bool asCopy) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberFileRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberFileRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberFileRequestBody();
            inValue.Body.filePath = filePath;
            inValue.Body.asCopy = asCopy;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberFileAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberWithThumbnail(DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailRequest request) {
            return base.Channel.RememberWithThumbnail(request);
        }
        
        public bool RememberWithThumbnail(string filePath, System.DateTime dateCreated, byte[] array, out DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailRequestBody();
            inValue.Body.filePath = filePath;
            inValue.Body.dateCreated = dateCreated;
            inValue.Body.array = array;
            DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberWithThumbnail(inValue);
            entity = retVal.Body.entity;
            return retVal.Body.RememberWithThumbnailResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberWithThumbnailAsync(DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailRequest request) {
            return base.Channel.RememberWithThumbnailAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailResponse> RememberWithThumbnailAsync(string filePath, System.DateTime dateCreated, byte[] array) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWithThumbnailRequestBody();
            inValue.Body.filePath = filePath;
            inValue.Body.dateCreated = dateCreated;
            inValue.Body.array = array;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberWithThumbnailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.PublishResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Publish(DaldaLor.ContextPlatform.ContextProcessorService.PublishRequest request) {
            return base.Channel.Publish(request);
        }
        
        public bool Publish(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity, System.DateTime dateCreated, out System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.PublishRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.PublishRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.PublishRequestBody();
            inValue.Body.entity = entity;
            inValue.Body.dateCreated = dateCreated;
            DaldaLor.ContextPlatform.ContextProcessorService.PublishResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Publish(inValue);
            entityId = retVal.Body.entityId;
            return retVal.Body.PublishResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.PublishResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.PublishAsync(DaldaLor.ContextPlatform.ContextProcessorService.PublishRequest request) {
            return base.Channel.PublishAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.PublishResponse> PublishAsync(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity, System.DateTime dateCreated) {
            DaldaLor.ContextPlatform.ContextProcessorService.PublishRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.PublishRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.PublishRequestBody();
            inValue.Body.entity = entity;
            inValue.Body.dateCreated = dateCreated;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).PublishAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberWebPage(DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageRequest request) {
            return base.Channel.RememberWebPage(request);
        }
        
        public bool RememberWebPage(string webPageUrl, System.DateTime dateCreated, DaldaLor.ContextPlatform.ContextProcessorService.WebPageMetadata meta, out System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageRequestBody();
            inValue.Body.webPageUrl = webPageUrl;
            inValue.Body.dateCreated = dateCreated;
            inValue.Body.meta = meta;
            DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberWebPage(inValue);
            entityId = retVal.Body.entityId;
            return retVal.Body.RememberWebPageResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberWebPageAsync(DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageRequest request) {
            return base.Channel.RememberWebPageAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageResponse> RememberWebPageAsync(string webPageUrl, System.DateTime dateCreated, DaldaLor.ContextPlatform.ContextProcessorService.WebPageMetadata meta) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageRequestBody();
            inValue.Body.webPageUrl = webPageUrl;
            inValue.Body.dateCreated = dateCreated;
            inValue.Body.meta = meta;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberWebPageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberWebPageDetails(DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsRequest request) {
            return base.Channel.RememberWebPageDetails(request);
        }
        
        public bool RememberWebPageDetails(System.Guid entityId, DaldaLor.ContextPlatform.ContextProcessorService.WebPageMetadata meta) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.meta = meta;
            DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberWebPageDetails(inValue);
            return retVal.Body.RememberWebPageDetailsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberWebPageDetailsAsync(DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsRequest request) {
            return base.Channel.RememberWebPageDetailsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsResponse> RememberWebPageDetailsAsync(System.Guid entityId, DaldaLor.ContextPlatform.ContextProcessorService.WebPageMetadata meta) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberWebPageDetailsRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.meta = meta;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberWebPageDetailsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.PublishTriple(DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleRequest request) {
            return base.Channel.PublishTriple(request);
        }
        
        public bool PublishTriple(System.Guid entityId, DaldaLor.ContextPlatform.ContextProcessorService.TripleNode predicateNode, DaldaLor.ContextPlatform.ContextProcessorService.TripleNode objectNode, out System.Guid tripleId) {
            DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.predicateNode = predicateNode;
            inValue.Body.objectNode = objectNode;
            DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).PublishTriple(inValue);
            tripleId = retVal.Body.tripleId;
            return retVal.Body.PublishTripleResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.PublishTripleAsync(DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleRequest request) {
            return base.Channel.PublishTripleAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleResponse> PublishTripleAsync(System.Guid entityId, DaldaLor.ContextPlatform.ContextProcessorService.TripleNode predicateNode, DaldaLor.ContextPlatform.ContextProcessorService.TripleNode objectNode) {
            DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.PublishTripleRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.predicateNode = predicateNode;
            inValue.Body.objectNode = objectNode;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).PublishTripleAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.UpdateTriple(DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleRequest request) {
            return base.Channel.UpdateTriple(request);
        }
        
        public bool UpdateTriple(DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple triple) {
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleRequestBody();
            inValue.Body.triple = triple;
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).UpdateTriple(inValue);
            return retVal.Body.UpdateTripleResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.UpdateTripleAsync(DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleRequest request) {
            return base.Channel.UpdateTripleAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleResponse> UpdateTripleAsync(DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple triple) {
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateTripleRequestBody();
            inValue.Body.triple = triple;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).UpdateTripleAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.ForgetTriple(DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleRequest request) {
            return base.Channel.ForgetTriple(request);
        }
        
        public bool ForgetTriple(DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple storageTriple) {
            DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleRequestBody();
            inValue.Body.storageTriple = storageTriple;
            DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).ForgetTriple(inValue);
            return retVal.Body.ForgetTripleResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.ForgetTripleAsync(DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleRequest request) {
            return base.Channel.ForgetTripleAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleResponse> ForgetTripleAsync(DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple storageTriple) {
            DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.ForgetTripleRequestBody();
            inValue.Body.storageTriple = storageTriple;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).ForgetTripleAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.ForgetResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Forget(DaldaLor.ContextPlatform.ContextProcessorService.ForgetRequest request) {
            return base.Channel.Forget(request);
        }
        
        public bool Forget(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            DaldaLor.ContextPlatform.ContextProcessorService.ForgetRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.ForgetRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.ForgetRequestBody();
            inValue.Body.entity = entity;
            DaldaLor.ContextPlatform.ContextProcessorService.ForgetResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Forget(inValue);
            return retVal.Body.ForgetResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.ForgetResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.ForgetAsync(DaldaLor.ContextPlatform.ContextProcessorService.ForgetRequest request) {
            return base.Channel.ForgetAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.ForgetResponse> ForgetAsync(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            DaldaLor.ContextPlatform.ContextProcessorService.ForgetRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.ForgetRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.ForgetRequestBody();
            inValue.Body.entity = entity;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).ForgetAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetDataResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetData(DaldaLor.ContextPlatform.ContextProcessorService.GetDataRequest request) {
            return base.Channel.GetData(request);
        }
        
        public bool GetData(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity, out string uncPath) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetDataRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetDataRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetDataRequestBody();
            inValue.Body.entity = entity;
            DaldaLor.ContextPlatform.ContextProcessorService.GetDataResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetData(inValue);
            uncPath = retVal.Body.uncPath;
            return retVal.Body.GetDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetDataResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetDataAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetDataRequest request) {
            return base.Channel.GetDataAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetDataResponse> GetDataAsync(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetDataRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetDataRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetDataRequestBody();
            inValue.Body.entity = entity;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetDataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberEntityOpenedAction(DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionRequest request) {
            return base.Channel.RememberEntityOpenedAction(request);
        }
        
        public bool RememberEntityOpenedAction(System.Guid entityId, out DaldaLor.ContextPlatform.ContextProcessorService.StorageAction action) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionRequestBody();
            inValue.Body.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberEntityOpenedAction(inValue);
            action = retVal.Body.action;
            return retVal.Body.RememberEntityOpenedActionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberEntityOpenedActionAsync(DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionRequest request) {
            return base.Channel.RememberEntityOpenedActionAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionResponse> RememberEntityOpenedActionAsync(System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberEntityOpenedActionRequestBody();
            inValue.Body.entityId = entityId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberEntityOpenedActionAsync(inValue);
        }
        
        public bool ForgetAll() {
            return base.Channel.ForgetAll();
        }
        
        public System.Threading.Tasks.Task<bool> ForgetAllAsync() {
            return base.Channel.ForgetAllAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.LinkResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Link(DaldaLor.ContextPlatform.ContextProcessorService.LinkRequest request) {
            return base.Channel.Link(request);
        }
        
        public bool Link(System.Guid entity1Id, System.Guid entity2Id, string description, double score, System.Guid linkLabelId, out System.Guid linkId) {
            DaldaLor.ContextPlatform.ContextProcessorService.LinkRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.LinkRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.LinkRequestBody();
            inValue.Body.entity1Id = entity1Id;
            inValue.Body.entity2Id = entity2Id;
            inValue.Body.description = description;
            inValue.Body.score = score;
            inValue.Body.linkLabelId = linkLabelId;
            DaldaLor.ContextPlatform.ContextProcessorService.LinkResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Link(inValue);
            linkId = retVal.Body.linkId;
            return retVal.Body.LinkResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.LinkResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.LinkAsync(DaldaLor.ContextPlatform.ContextProcessorService.LinkRequest request) {
            return base.Channel.LinkAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.LinkResponse> LinkAsync(System.Guid entity1Id, System.Guid entity2Id, string description, double score, System.Guid linkLabelId) {
            DaldaLor.ContextPlatform.ContextProcessorService.LinkRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.LinkRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.LinkRequestBody();
            inValue.Body.entity1Id = entity1Id;
            inValue.Body.entity2Id = entity2Id;
            inValue.Body.description = description;
            inValue.Body.score = score;
            inValue.Body.linkLabelId = linkLabelId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).LinkAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberLinkLabel(DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelRequest request) {
            return base.Channel.RememberLinkLabel(request);
        }
        
        public bool RememberLinkLabel(string labelDisplayName, out System.Guid linkLabelId) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelRequestBody();
            inValue.Body.labelDisplayName = labelDisplayName;
            DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberLinkLabel(inValue);
            linkLabelId = retVal.Body.linkLabelId;
            return retVal.Body.RememberLinkLabelResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberLinkLabelAsync(DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelRequest request) {
            return base.Channel.RememberLinkLabelAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelResponse> RememberLinkLabelAsync(string labelDisplayName) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberLinkLabelRequestBody();
            inValue.Body.labelDisplayName = labelDisplayName;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberLinkLabelAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.SearchResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Search(DaldaLor.ContextPlatform.ContextProcessorService.SearchRequest request) {
            return base.Channel.Search(request);
        }
        
        public bool Search(string textQuery, int maxResults, bool includeFileNames, out System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> results) {
            DaldaLor.ContextPlatform.ContextProcessorService.SearchRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.SearchRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.SearchRequestBody();
            inValue.Body.textQuery = textQuery;
            inValue.Body.maxResults = maxResults;
            inValue.Body.includeFileNames = includeFileNames;
            DaldaLor.ContextPlatform.ContextProcessorService.SearchResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Search(inValue);
            results = retVal.Body.results;
            return retVal.Body.SearchResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.SearchResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.SearchAsync(DaldaLor.ContextPlatform.ContextProcessorService.SearchRequest request) {
            return base.Channel.SearchAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.SearchResponse> SearchAsync(string textQuery, int maxResults, bool includeFileNames) {
            DaldaLor.ContextPlatform.ContextProcessorService.SearchRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.SearchRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.SearchRequestBody();
            inValue.Body.textQuery = textQuery;
            inValue.Body.maxResults = maxResults;
            inValue.Body.includeFileNames = includeFileNames;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).SearchAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.Search2Response DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Search2(DaldaLor.ContextPlatform.ContextProcessorService.Search2Request request) {
            return base.Channel.Search2(request);
        }
        
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> Search2(string textQuery, int maxResults, bool includeDisplayNames) {
            DaldaLor.ContextPlatform.ContextProcessorService.Search2Request inValue = new DaldaLor.ContextPlatform.ContextProcessorService.Search2Request();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.Search2RequestBody();
            inValue.Body.textQuery = textQuery;
            inValue.Body.maxResults = maxResults;
            inValue.Body.includeDisplayNames = includeDisplayNames;
            DaldaLor.ContextPlatform.ContextProcessorService.Search2Response retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Search2(inValue);
            return retVal.Body.Search2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.Search2Response> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Search2Async(DaldaLor.ContextPlatform.ContextProcessorService.Search2Request request) {
            return base.Channel.Search2Async(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.Search2Response> Search2Async(string textQuery, int maxResults, bool includeDisplayNames) {
            DaldaLor.ContextPlatform.ContextProcessorService.Search2Request inValue = new DaldaLor.ContextPlatform.ContextProcessorService.Search2Request();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.Search2RequestBody();
            inValue.Body.textQuery = textQuery;
            inValue.Body.maxResults = maxResults;
            inValue.Body.includeDisplayNames = includeDisplayNames;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Search2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.SimilarResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Similar(DaldaLor.ContextPlatform.ContextProcessorService.SimilarRequest request) {
            return base.Channel.Similar(request);
        }
        
        public bool Similar(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity, int maxResults, out System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.SimilarResultSet> results) {
            DaldaLor.ContextPlatform.ContextProcessorService.SimilarRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.SimilarRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.SimilarRequestBody();
            inValue.Body.entity = entity;
            inValue.Body.maxResults = maxResults;
            DaldaLor.ContextPlatform.ContextProcessorService.SimilarResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Similar(inValue);
            results = retVal.Body.results;
            return retVal.Body.SimilarResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.SimilarResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.SimilarAsync(DaldaLor.ContextPlatform.ContextProcessorService.SimilarRequest request) {
            return base.Channel.SimilarAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.SimilarResponse> SimilarAsync(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity, int maxResults) {
            DaldaLor.ContextPlatform.ContextProcessorService.SimilarRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.SimilarRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.SimilarRequestBody();
            inValue.Body.entity = entity;
            inValue.Body.maxResults = maxResults;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).SimilarAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.SimilarCountResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.SimilarCount(DaldaLor.ContextPlatform.ContextProcessorService.SimilarCountRequest request) {
            return base.Channel.SimilarCount(request);
        }
        
        public bool SimilarCount(System.Guid entityId, out double count) {
            DaldaLor.ContextPlatform.ContextProcessorService.SimilarCountRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.SimilarCountRequest();
            inValue.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.SimilarCountResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).SimilarCount(inValue);
            count = retVal.count;
            return retVal.SimilarCountResult;
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.SimilarCountResponse> SimilarCountAsync(DaldaLor.ContextPlatform.ContextProcessorService.SimilarCountRequest request) {
            return base.Channel.SimilarCountAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.LinkedCountResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.LinkedCount(DaldaLor.ContextPlatform.ContextProcessorService.LinkedCountRequest request) {
            return base.Channel.LinkedCount(request);
        }
        
        public bool LinkedCount(System.Guid entityId, out double count) {
            DaldaLor.ContextPlatform.ContextProcessorService.LinkedCountRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.LinkedCountRequest();
            inValue.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.LinkedCountResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).LinkedCount(inValue);
            count = retVal.count;
            return retVal.LinkedCountResult;
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.LinkedCountResponse> LinkedCountAsync(DaldaLor.ContextPlatform.ContextProcessorService.LinkedCountRequest request) {
            return base.Channel.LinkedCountAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RelatedResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Related(DaldaLor.ContextPlatform.ContextProcessorService.RelatedRequest request) {
            return base.Channel.Related(request);
        }
        
        public bool Related(System.Guid entityId, out System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> relatedEntities) {
            DaldaLor.ContextPlatform.ContextProcessorService.RelatedRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RelatedRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RelatedRequestBody();
            inValue.Body.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.RelatedResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Related(inValue);
            relatedEntities = retVal.Body.relatedEntities;
            return retVal.Body.RelatedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RelatedResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RelatedAsync(DaldaLor.ContextPlatform.ContextProcessorService.RelatedRequest request) {
            return base.Channel.RelatedAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RelatedResponse> RelatedAsync(System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.RelatedRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RelatedRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RelatedRequestBody();
            inValue.Body.entityId = entityId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RelatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RefreshThumbnail(DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailRequest request) {
            return base.Channel.RefreshThumbnail(request);
        }
        
        public bool RefreshThumbnail(System.Guid entityId, string thumbnailUri) {
            DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.thumbnailUri = thumbnailUri;
            DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RefreshThumbnail(inValue);
            return retVal.Body.RefreshThumbnailResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RefreshThumbnailAsync(DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailRequest request) {
            return base.Channel.RefreshThumbnailAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailResponse> RefreshThumbnailAsync(System.Guid entityId, string thumbnailUri) {
            DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RefreshThumbnailRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.thumbnailUri = thumbnailUri;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RefreshThumbnailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberPosition(DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionRequest request) {
            return base.Channel.RememberPosition(request);
        }
        
        public void RememberPosition(System.Guid entityId, DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle polygon, System.DateTime dateCreated) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.polygon = polygon;
            inValue.Body.dateCreated = dateCreated;
            DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberPosition(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberPositionAsync(DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionRequest request) {
            return base.Channel.RememberPositionAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionResponse> RememberPositionAsync(System.Guid entityId, DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle polygon, System.DateTime dateCreated) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberPositionRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.polygon = polygon;
            inValue.Body.dateCreated = dateCreated;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberPositionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberLatestView(DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewRequest request) {
            return base.Channel.RememberLatestView(request);
        }
        
        public void RememberLatestView(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle area, string displayName, string thumbnailUri, bool userCreated, double zoomFactor, double offsetX, double offsetY) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewRequestBody();
            inValue.Body.area = area;
            inValue.Body.displayName = displayName;
            inValue.Body.thumbnailUri = thumbnailUri;
            inValue.Body.userCreated = userCreated;
            inValue.Body.zoomFactor = zoomFactor;
            inValue.Body.offsetX = offsetX;
            inValue.Body.offsetY = offsetY;
            DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberLatestView(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberLatestViewAsync(DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewRequest request) {
            return base.Channel.RememberLatestViewAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewResponse> RememberLatestViewAsync(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle area, string displayName, string thumbnailUri, bool userCreated, double zoomFactor, double offsetX, double offsetY) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberLatestViewRequestBody();
            inValue.Body.area = area;
            inValue.Body.displayName = displayName;
            inValue.Body.thumbnailUri = thumbnailUri;
            inValue.Body.userCreated = userCreated;
            inValue.Body.zoomFactor = zoomFactor;
            inValue.Body.offsetX = offsetX;
            inValue.Body.offsetY = offsetY;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberLatestViewAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.UpdateView(DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewRequest request) {
            return base.Channel.UpdateView(request);
        }
        
        public bool UpdateView(System.Guid workspaceViewId, bool userPinned, System.DateTime dateUpdated, string newDisplayName) {
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewRequestBody();
            inValue.Body.workspaceViewId = workspaceViewId;
            inValue.Body.userPinned = userPinned;
            inValue.Body.dateUpdated = dateUpdated;
            inValue.Body.newDisplayName = newDisplayName;
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).UpdateView(inValue);
            return retVal.Body.UpdateViewResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.UpdateViewAsync(DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewRequest request) {
            return base.Channel.UpdateViewAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewResponse> UpdateViewAsync(System.Guid workspaceViewId, bool userPinned, System.DateTime dateUpdated, string newDisplayName) {
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateViewRequestBody();
            inValue.Body.workspaceViewId = workspaceViewId;
            inValue.Body.userPinned = userPinned;
            inValue.Body.dateUpdated = dateUpdated;
            inValue.Body.newDisplayName = newDisplayName;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).UpdateViewAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.UpdateResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Update(DaldaLor.ContextPlatform.ContextProcessorService.UpdateRequest request) {
            return base.Channel.Update(request);
        }
        
        public bool Update(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateRequestBody();
            inValue.Body.entity = entity;
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Update(inValue);
            return retVal.Body.UpdateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.UpdateResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.UpdateAsync(DaldaLor.ContextPlatform.ContextProcessorService.UpdateRequest request) {
            return base.Channel.UpdateAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.UpdateResponse> UpdateAsync(DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            DaldaLor.ContextPlatform.ContextProcessorService.UpdateRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.UpdateRequestBody();
            inValue.Body.entity = entity;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).UpdateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetPositions(DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsRequest request) {
            return base.Channel.GetPositions(request);
        }
        
        public bool GetPositions(System.Guid entityId, out System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle> points) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsRequestBody();
            inValue.Body.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetPositions(inValue);
            points = retVal.Body.points;
            return retVal.Body.GetPositionsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetPositionsAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsRequest request) {
            return base.Channel.GetPositionsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsResponse> GetPositionsAsync(System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetPositionsRequestBody();
            inValue.Body.entityId = entityId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetPositionsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetLatestPosition(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionRequest request) {
            return base.Channel.GetLatestPosition(request);
        }
        
        public bool GetLatestPosition(System.Guid entityId, out DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionRequestBody();
            inValue.Body.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetLatestPosition(inValue);
            position = retVal.Body.position;
            return retVal.Body.GetLatestPositionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetLatestPositionAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionRequest request) {
            return base.Channel.GetLatestPositionAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionResponse> GetLatestPositionAsync(System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionRequestBody();
            inValue.Body.entityId = entityId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetLatestPositionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetLatestPositionBeforeDate(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateRequest request) {
            return base.Channel.GetLatestPositionBeforeDate(request);
        }
        
        public bool GetLatestPositionBeforeDate(System.Guid entityId, System.DateTime beforeDate, out DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.beforeDate = beforeDate;
            DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetLatestPositionBeforeDate(inValue);
            position = retVal.Body.position;
            return retVal.Body.GetLatestPositionBeforeDateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetLatestPositionBeforeDateAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateRequest request) {
            return base.Channel.GetLatestPositionBeforeDateAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateResponse> GetLatestPositionBeforeDateAsync(System.Guid entityId, System.DateTime beforeDate) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestPositionBeforeDateRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.beforeDate = beforeDate;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetLatestPositionBeforeDateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetLatestView(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewRequest request) {
            return base.Channel.GetLatestView(request);
        }
        
        public bool GetLatestView(out DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewRequestBody();
            DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetLatestView(inValue);
            view = retVal.Body.view;
            return retVal.Body.GetLatestViewResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetLatestViewAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewRequest request) {
            return base.Channel.GetLatestViewAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewResponse> GetLatestViewAsync() {
            DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetLatestViewRequestBody();
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetLatestViewAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetTopViews(DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsRequest request) {
            return base.Channel.GetTopViews(request);
        }
        
        public bool GetTopViews(int quantity, out System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem> views) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsRequestBody();
            inValue.Body.quantity = quantity;
            DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetTopViews(inValue);
            views = retVal.Body.views;
            return retVal.Body.GetTopViewsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetTopViewsAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsRequest request) {
            return base.Channel.GetTopViewsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsResponse> GetTopViewsAsync(int quantity) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetTopViewsRequestBody();
            inValue.Body.quantity = quantity;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetTopViewsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetViewResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetView(DaldaLor.ContextPlatform.ContextProcessorService.GetViewRequest request) {
            return base.Channel.GetView(request);
        }
        
        public bool GetView(System.Guid workspaceViewId, out DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewRequestBody();
            inValue.Body.workspaceViewId = workspaceViewId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetViewResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetView(inValue);
            view = retVal.Body.view;
            return retVal.Body.GetViewResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetViewResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetViewAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetViewRequest request) {
            return base.Channel.GetViewAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetViewResponse> GetViewAsync(System.Guid workspaceViewId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewRequestBody();
            inValue.Body.workspaceViewId = workspaceViewId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetViewAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetViewBeforeView(DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewRequest request) {
            return base.Channel.GetViewBeforeView(request);
        }
        
        public bool GetViewBeforeView(System.Guid workspaceViewBeforeId, out DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewRequestBody();
            inValue.Body.workspaceViewBeforeId = workspaceViewBeforeId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetViewBeforeView(inValue);
            view = retVal.Body.view;
            return retVal.Body.GetViewBeforeViewResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetViewBeforeViewAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewRequest request) {
            return base.Channel.GetViewBeforeViewAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewResponse> GetViewBeforeViewAsync(System.Guid workspaceViewBeforeId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewBeforeViewRequestBody();
            inValue.Body.workspaceViewBeforeId = workspaceViewBeforeId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetViewBeforeViewAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetViewAfterView(DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewRequest request) {
            return base.Channel.GetViewAfterView(request);
        }
        
        public bool GetViewAfterView(System.Guid workspaceViewAfterId, out DaldaLor.ContextPlatform.ContextProcessorService.WorkspaceViewItem view) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewRequestBody();
            inValue.Body.workspaceViewAfterId = workspaceViewAfterId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetViewAfterView(inValue);
            view = retVal.Body.view;
            return retVal.Body.GetViewAfterViewResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetViewAfterViewAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewRequest request) {
            return base.Channel.GetViewAfterViewAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewResponse> GetViewAfterViewAsync(System.Guid workspaceViewAfterId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetViewAfterViewRequestBody();
            inValue.Body.workspaceViewAfterId = workspaceViewAfterId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetViewAfterViewAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetEntitiesWithinViewportById(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdRequest request) {
            return base.Channel.GetEntitiesWithinViewportById(request);
        }
        
        public bool GetEntitiesWithinViewportById(System.Guid workspaceViewId, System.DateTime dateBefore, out System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> entities) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdRequestBody();
            inValue.Body.workspaceViewId = workspaceViewId;
            inValue.Body.dateBefore = dateBefore;
            DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetEntitiesWithinViewportById(inValue);
            entities = retVal.Body.entities;
            return retVal.Body.GetEntitiesWithinViewportByIdResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetEntitiesWithinViewportByIdAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdRequest request) {
            return base.Channel.GetEntitiesWithinViewportByIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdResponse> GetEntitiesWithinViewportByIdAsync(System.Guid workspaceViewId, System.DateTime dateBefore) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinViewportByIdRequestBody();
            inValue.Body.workspaceViewId = workspaceViewId;
            inValue.Body.dateBefore = dateBefore;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetEntitiesWithinViewportByIdAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberThumbnail(DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailRequest request) {
            return base.Channel.RememberThumbnail(request);
        }
        
        public bool RememberThumbnail(System.Nullable<System.Guid> entityId, byte[] array, out string thumbnailUri) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.array = array;
            DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberThumbnail(inValue);
            thumbnailUri = retVal.Body.thumbnailUri;
            return retVal.Body.RememberThumbnailResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RememberThumbnailAsync(DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailRequest request) {
            return base.Channel.RememberThumbnailAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailResponse> RememberThumbnailAsync(System.Nullable<System.Guid> entityId, byte[] array) {
            DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RememberThumbnailRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.array = array;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RememberThumbnailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetTriples(DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesRequest request) {
            return base.Channel.GetTriples(request);
        }
        
        public bool GetTriples(System.Guid entityId, out System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.StorageTriple> triples) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesRequestBody();
            inValue.Body.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetTriples(inValue);
            triples = retVal.Body.triples;
            return retVal.Body.GetTriplesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetTriplesAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesRequest request) {
            return base.Channel.GetTriplesAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesResponse> GetTriplesAsync(System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetTriplesRequestBody();
            inValue.Body.entityId = entityId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetTriplesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.RenameResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Rename(DaldaLor.ContextPlatform.ContextProcessorService.RenameRequest request) {
            return base.Channel.Rename(request);
        }
        
        public bool Rename(System.Guid entityId, string displayName) {
            DaldaLor.ContextPlatform.ContextProcessorService.RenameRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RenameRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RenameRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.displayName = displayName;
            DaldaLor.ContextPlatform.ContextProcessorService.RenameResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Rename(inValue);
            return retVal.Body.RenameResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RenameResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.RenameAsync(DaldaLor.ContextPlatform.ContextProcessorService.RenameRequest request) {
            return base.Channel.RenameAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.RenameResponse> RenameAsync(System.Guid entityId, string displayName) {
            DaldaLor.ContextPlatform.ContextProcessorService.RenameRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.RenameRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.RenameRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.displayName = displayName;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).RenameAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.Get(DaldaLor.ContextPlatform.ContextProcessorService.GetRequest request) {
            return base.Channel.Get(request);
        }
        
        public bool Get(System.Guid entityId, out DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetRequestBody();
            inValue.Body.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).Get(inValue);
            entity = retVal.Body.entity;
            return retVal.Body.GetResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetRequest request) {
            return base.Channel.GetAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetResponse> GetAsync(System.Guid entityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetRequestBody();
            inValue.Body.entityId = entityId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetAsync(inValue);
        }
        
        public int Count() {
            return base.Channel.Count();
        }
        
        public System.Threading.Tasks.Task<int> CountAsync() {
            return base.Channel.CountAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetEntitiesWithinTemporaryViewport(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportRequest request) {
            return base.Channel.GetEntitiesWithinTemporaryViewport(request);
        }
        
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> GetEntitiesWithinTemporaryViewport(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle viewport) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportRequestBody();
            inValue.Body.viewport = viewport;
            DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetEntitiesWithinTemporaryViewport(inValue);
            return retVal.Body.entities;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetEntitiesWithinTemporaryViewportAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportRequest request) {
            return base.Channel.GetEntitiesWithinTemporaryViewportAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportResponse> GetEntitiesWithinTemporaryViewportAsync(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle viewport) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportRequestBody();
            inValue.Body.viewport = viewport;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetEntitiesWithinTemporaryViewportAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetEntitiesWithinTemporaryViewportBeforeDate(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateRequest request) {
            return base.Channel.GetEntitiesWithinTemporaryViewportBeforeDate(request);
        }
        
        public System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity> GetEntitiesWithinTemporaryViewportBeforeDate(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle viewport, System.DateTime dateBefore) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateRequestBody();
            inValue.Body.viewport = viewport;
            inValue.Body.dateBefore = dateBefore;
            DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetEntitiesWithinTemporaryViewportBeforeDate(inValue);
            return retVal.Body.entities;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetEntitiesWithinTemporaryViewportBeforeDateAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateRequest request) {
            return base.Channel.GetEntitiesWithinTemporaryViewportBeforeDateAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateResponse> GetEntitiesWithinTemporaryViewportBeforeDateAsync(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle viewport, System.DateTime dateBefore) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetEntitiesWithinTemporaryViewportBeforeDateRequestBody();
            inValue.Body.viewport = viewport;
            inValue.Body.dateBefore = dateBefore;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetEntitiesWithinTemporaryViewportBeforeDateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetIntersectedEntities(DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesRequest request) {
            return base.Channel.GetIntersectedEntities(request);
        }
        
        public bool GetIntersectedEntities(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position, out DaldaLor.ContextPlatform.ContextProcessorService.ArrayOfGuid entitiesIds) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesRequestBody();
            inValue.Body.position = position;
            DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetIntersectedEntities(inValue);
            entitiesIds = retVal.Body.entitiesIds;
            return retVal.Body.GetIntersectedEntitiesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetIntersectedEntitiesAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesRequest request) {
            return base.Channel.GetIntersectedEntitiesAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesResponse> GetIntersectedEntitiesAsync(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesRequestBody();
            inValue.Body.position = position;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetIntersectedEntitiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetIntersectedEntitiesBeforeDate(DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateRequest request) {
            return base.Channel.GetIntersectedEntitiesBeforeDate(request);
        }
        
        public bool GetIntersectedEntitiesBeforeDate(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position, System.DateTime beforeDate, out DaldaLor.ContextPlatform.ContextProcessorService.ArrayOfGuid entitiesIds) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateRequestBody();
            inValue.Body.position = position;
            inValue.Body.beforeDate = beforeDate;
            DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetIntersectedEntitiesBeforeDate(inValue);
            entitiesIds = retVal.Body.entitiesIds;
            return retVal.Body.GetIntersectedEntitiesBeforeDateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetIntersectedEntitiesBeforeDateAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateRequest request) {
            return base.Channel.GetIntersectedEntitiesBeforeDateAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateResponse> GetIntersectedEntitiesBeforeDateAsync(DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle position, System.DateTime beforeDate) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetIntersectedEntitiesBeforeDateRequestBody();
            inValue.Body.position = position;
            inValue.Body.beforeDate = beforeDate;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetIntersectedEntitiesBeforeDateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetKeyphrases(DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesRequest request) {
            return base.Channel.GetKeyphrases(request);
        }
        
        public bool GetKeyphrases(System.Guid entityId, int count, out System.Collections.ObjectModel.ObservableCollection<DaldaLor.ContextPlatform.ContextProcessorService.Keyphrase> keyphrases) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.count = count;
            DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetKeyphrases(inValue);
            keyphrases = retVal.Body.keyphrases;
            return retVal.Body.GetKeyphrasesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetKeyphrasesAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesRequest request) {
            return base.Channel.GetKeyphrasesAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesResponse> GetKeyphrasesAsync(System.Guid entityId, int count) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetKeyphrasesRequestBody();
            inValue.Body.entityId = entityId;
            inValue.Body.count = count;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetKeyphrasesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetByIdentityId(DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdRequest request) {
            return base.Channel.GetByIdentityId(request);
        }
        
        public bool GetByIdentityId(int identityId, out DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity entity) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdRequestBody();
            inValue.Body.identityId = identityId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetByIdentityId(inValue);
            entity = retVal.Body.entity;
            return retVal.Body.GetByIdentityIdResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdResponse> DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetByIdentityIdAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdRequest request) {
            return base.Channel.GetByIdentityIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdResponse> GetByIdentityIdAsync(int identityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdRequest();
            inValue.Body = new DaldaLor.ContextPlatform.ContextProcessorService.GetByIdentityIdRequestBody();
            inValue.Body.identityId = identityId;
            return ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetByIdentityIdAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DaldaLor.ContextPlatform.ContextProcessorService.GetIdentityIdByIdResponse DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap.GetIdentityIdById(DaldaLor.ContextPlatform.ContextProcessorService.GetIdentityIdByIdRequest request) {
            return base.Channel.GetIdentityIdById(request);
        }
        
        public bool GetIdentityIdById(System.Guid entityId, out int identityId) {
            DaldaLor.ContextPlatform.ContextProcessorService.GetIdentityIdByIdRequest inValue = new DaldaLor.ContextPlatform.ContextProcessorService.GetIdentityIdByIdRequest();
            inValue.entityId = entityId;
            DaldaLor.ContextPlatform.ContextProcessorService.GetIdentityIdByIdResponse retVal = ((DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorServiceSoap)(this)).GetIdentityIdById(inValue);
            identityId = retVal.identityId;
            return retVal.GetIdentityIdByIdResult;
        }
        
        public System.Threading.Tasks.Task<DaldaLor.ContextPlatform.ContextProcessorService.GetIdentityIdByIdResponse> GetIdentityIdByIdAsync(DaldaLor.ContextPlatform.ContextProcessorService.GetIdentityIdByIdRequest request) {
            return base.Channel.GetIdentityIdByIdAsync(request);
        }
    }
}
