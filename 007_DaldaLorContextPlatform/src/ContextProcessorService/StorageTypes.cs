/*
 * The service's data contracts that the proxy files use and do not hold: points, triples and their
 * nodes, similarity results, workspace views, actions, keyphrases, guid lists and web page metadata,
 * with members in the order the service declares them.
 */
namespace DaldaLor.ContextPlatform.ContextProcessorService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StoragePoint", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [System.SerializableAttribute()]
    public partial class StoragePoint : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private double xField;
        private double yField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=0)]
        public double X {
            get { return this.xField; }
            set {
                if ((this.xField.Equals(value) != true)) {
                    this.xField = value;
                    this.RaisePropertyChanged("X");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public double Y {
            get { return this.yField; }
            set {
                if ((this.yField.Equals(value) != true)) {
                    this.yField = value;
                    this.RaisePropertyChanged("Y");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TripleNode", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [System.SerializableAttribute()]
    public partial class TripleNode : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private TripleNodeType nodeTypeField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string textValueField;
        private System.Guid guidValueField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=0)]
        public TripleNodeType NodeType {
            get { return this.nodeTypeField; }
            set {
                if ((this.nodeTypeField.Equals(value) != true)) {
                    this.nodeTypeField = value;
                    this.RaisePropertyChanged("NodeType");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string TextValue {
            get { return this.textValueField; }
            set {
                if ((object.ReferenceEquals(this.textValueField, value) != true)) {
                    this.textValueField = value;
                    this.RaisePropertyChanged("TextValue");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public System.Guid GuidValue {
            get { return this.guidValueField; }
            set {
                if ((this.guidValueField.Equals(value) != true)) {
                    this.guidValueField = value;
                    this.RaisePropertyChanged("GuidValue");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StorageTriple", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [System.SerializableAttribute()]
    public partial class StorageTriple : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private System.Guid internalStorageTripleIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TripleNode subjectField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TripleNode predicateField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TripleNode objectField;
        private System.DateTime dateCreatedField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=0)]
        public System.Guid InternalStorageTripleId {
            get { return this.internalStorageTripleIdField; }
            set {
                if ((this.internalStorageTripleIdField.Equals(value) != true)) {
                    this.internalStorageTripleIdField = value;
                    this.RaisePropertyChanged("InternalStorageTripleId");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public TripleNode Subject {
            get { return this.subjectField; }
            set {
                if ((object.ReferenceEquals(this.subjectField, value) != true)) {
                    this.subjectField = value;
                    this.RaisePropertyChanged("Subject");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public TripleNode Predicate {
            get { return this.predicateField; }
            set {
                if ((object.ReferenceEquals(this.predicateField, value) != true)) {
                    this.predicateField = value;
                    this.RaisePropertyChanged("Predicate");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public TripleNode Object {
            get { return this.objectField; }
            set {
                if ((object.ReferenceEquals(this.objectField, value) != true)) {
                    this.objectField = value;
                    this.RaisePropertyChanged("Object");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public System.DateTime DateCreated {
            get { return this.dateCreatedField; }
            set {
                if ((this.dateCreatedField.Equals(value) != true)) {
                    this.dateCreatedField = value;
                    this.RaisePropertyChanged("DateCreated");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SimilarResultSet", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [System.SerializableAttribute()]
    public partial class SimilarResultSet : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private InformationEntity entityField;
        private float scoreField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public InformationEntity Entity {
            get { return this.entityField; }
            set {
                if ((object.ReferenceEquals(this.entityField, value) != true)) {
                    this.entityField = value;
                    this.RaisePropertyChanged("Entity");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public float Score {
            get { return this.scoreField; }
            set {
                if ((this.scoreField.Equals(value) != true)) {
                    this.scoreField = value;
                    this.RaisePropertyChanged("Score");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WorkspaceViewItem", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [System.SerializableAttribute()]
    public partial class WorkspaceViewItem : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private System.Guid viewIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string displayNameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private StorageRectangle wKTField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string thumbnailUriField;
        private System.DateTime dateCreatedField;
        private bool userCreatedField;
        private double zoomFactorField;
        private double offsetXField;
        private double offsetYField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=0)]
        public System.Guid ViewId {
            get { return this.viewIdField; }
            set {
                if ((this.viewIdField.Equals(value) != true)) {
                    this.viewIdField = value;
                    this.RaisePropertyChanged("ViewId");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string DisplayName {
            get { return this.displayNameField; }
            set {
                if ((object.ReferenceEquals(this.displayNameField, value) != true)) {
                    this.displayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public StorageRectangle WKT {
            get { return this.wKTField; }
            set {
                if ((object.ReferenceEquals(this.wKTField, value) != true)) {
                    this.wKTField = value;
                    this.RaisePropertyChanged("WKT");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ThumbnailUri {
            get { return this.thumbnailUriField; }
            set {
                if ((object.ReferenceEquals(this.thumbnailUriField, value) != true)) {
                    this.thumbnailUriField = value;
                    this.RaisePropertyChanged("ThumbnailUri");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public System.DateTime DateCreated {
            get { return this.dateCreatedField; }
            set {
                if ((this.dateCreatedField.Equals(value) != true)) {
                    this.dateCreatedField = value;
                    this.RaisePropertyChanged("DateCreated");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public bool UserCreated {
            get { return this.userCreatedField; }
            set {
                if ((this.userCreatedField.Equals(value) != true)) {
                    this.userCreatedField = value;
                    this.RaisePropertyChanged("UserCreated");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public double ZoomFactor {
            get { return this.zoomFactorField; }
            set {
                if ((this.zoomFactorField.Equals(value) != true)) {
                    this.zoomFactorField = value;
                    this.RaisePropertyChanged("ZoomFactor");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=7)]
        public double OffsetX {
            get { return this.offsetXField; }
            set {
                if ((this.offsetXField.Equals(value) != true)) {
                    this.offsetXField = value;
                    this.RaisePropertyChanged("OffsetX");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=8)]
        public double OffsetY {
            get { return this.offsetYField; }
            set {
                if ((this.offsetYField.Equals(value) != true)) {
                    this.offsetYField = value;
                    this.RaisePropertyChanged("OffsetY");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StorageAction", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [System.SerializableAttribute()]
    public partial class StorageAction : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private System.Guid actionIdField;
        private System.Guid itemIdField;
        private System.DateTime dateCreatedField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string actionTypeField;
        private System.Nullable<System.Guid> item2IdField;
        private System.Nullable<System.Guid> tripleIdField;
        private System.Nullable<System.Guid> newGeographyPositionIdField;
        private System.Nullable<System.Guid> oldGeographyPositionIdField;
        private System.Nullable<System.Guid> newGeometryPositionIdField;
        private System.Nullable<System.Guid> oldGeometryPositionIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string textValueField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=0)]
        public System.Guid ActionId {
            get { return this.actionIdField; }
            set {
                if ((this.actionIdField.Equals(value) != true)) {
                    this.actionIdField = value;
                    this.RaisePropertyChanged("ActionId");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public System.Guid ItemId {
            get { return this.itemIdField; }
            set {
                if ((this.itemIdField.Equals(value) != true)) {
                    this.itemIdField = value;
                    this.RaisePropertyChanged("ItemId");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public System.DateTime DateCreated {
            get { return this.dateCreatedField; }
            set {
                if ((this.dateCreatedField.Equals(value) != true)) {
                    this.dateCreatedField = value;
                    this.RaisePropertyChanged("DateCreated");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ActionType {
            get { return this.actionTypeField; }
            set {
                if ((object.ReferenceEquals(this.actionTypeField, value) != true)) {
                    this.actionTypeField = value;
                    this.RaisePropertyChanged("ActionType");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public System.Nullable<System.Guid> Item2Id {
            get { return this.item2IdField; }
            set {
                if ((this.item2IdField.Equals(value) != true)) {
                    this.item2IdField = value;
                    this.RaisePropertyChanged("Item2Id");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public System.Nullable<System.Guid> TripleId {
            get { return this.tripleIdField; }
            set {
                if ((this.tripleIdField.Equals(value) != true)) {
                    this.tripleIdField = value;
                    this.RaisePropertyChanged("TripleId");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public System.Nullable<System.Guid> NewGeographyPositionId {
            get { return this.newGeographyPositionIdField; }
            set {
                if ((this.newGeographyPositionIdField.Equals(value) != true)) {
                    this.newGeographyPositionIdField = value;
                    this.RaisePropertyChanged("NewGeographyPositionId");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=7)]
        public System.Nullable<System.Guid> OldGeographyPositionId {
            get { return this.oldGeographyPositionIdField; }
            set {
                if ((this.oldGeographyPositionIdField.Equals(value) != true)) {
                    this.oldGeographyPositionIdField = value;
                    this.RaisePropertyChanged("OldGeographyPositionId");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=8)]
        public System.Nullable<System.Guid> NewGeometryPositionId {
            get { return this.newGeometryPositionIdField; }
            set {
                if ((this.newGeometryPositionIdField.Equals(value) != true)) {
                    this.newGeometryPositionIdField = value;
                    this.RaisePropertyChanged("NewGeometryPositionId");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=9)]
        public System.Nullable<System.Guid> OldGeometryPositionId {
            get { return this.oldGeometryPositionIdField; }
            set {
                if ((this.oldGeometryPositionIdField.Equals(value) != true)) {
                    this.oldGeometryPositionIdField = value;
                    this.RaisePropertyChanged("OldGeometryPositionId");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string TextValue {
            get { return this.textValueField; }
            set {
                if ((object.ReferenceEquals(this.textValueField, value) != true)) {
                    this.textValueField = value;
                    this.RaisePropertyChanged("TextValue");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Keyphrase", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [System.SerializableAttribute()]
    public partial class Keyphrase : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string phraseField;
        private double rankField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string Phrase {
            get { return this.phraseField; }
            set {
                if ((object.ReferenceEquals(this.phraseField, value) != true)) {
                    this.phraseField = value;
                    this.RaisePropertyChanged("Phrase");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public double Rank {
            get { return this.rankField; }
            set {
                if ((this.rankField.Equals(value) != true)) {
                    this.rankField = value;
                    this.RaisePropertyChanged("Rank");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebPageMetadata", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [System.SerializableAttribute()]
    public partial class WebPageMetadata : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string displayNameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string baseURLField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string encodingField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] encodedHTMLField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] thumbnailArrayField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string hTMLField;
        private bool isValidField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string DisplayName {
            get { return this.displayNameField; }
            set {
                if ((object.ReferenceEquals(this.displayNameField, value) != true)) {
                    this.displayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string BaseURL {
            get { return this.baseURLField; }
            set {
                if ((object.ReferenceEquals(this.baseURLField, value) != true)) {
                    this.baseURLField = value;
                    this.RaisePropertyChanged("BaseURL");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Encoding {
            get { return this.encodingField; }
            set {
                if ((object.ReferenceEquals(this.encodingField, value) != true)) {
                    this.encodingField = value;
                    this.RaisePropertyChanged("Encoding");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] EncodedHTML {
            get { return this.encodedHTMLField; }
            set {
                if ((object.ReferenceEquals(this.encodedHTMLField, value) != true)) {
                    this.encodedHTMLField = value;
                    this.RaisePropertyChanged("EncodedHTML");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public byte[] ThumbnailArray {
            get { return this.thumbnailArrayField; }
            set {
                if ((object.ReferenceEquals(this.thumbnailArrayField, value) != true)) {
                    this.thumbnailArrayField = value;
                    this.RaisePropertyChanged("ThumbnailArray");
                }
            }
        }
        // Kept on the client only: the page's text, for the web view.
        public string HTML {
            get { return this.hTMLField; }
            set {
                if ((object.ReferenceEquals(this.hTMLField, value) != true)) {
                    this.hTMLField = value;
                    this.RaisePropertyChanged("HTML");
                }
            }
        }
        // Kept on the client only: whether the page analysis succeeded.
        public bool IsValid {
            get { return this.isValidField; }
            set {
                if ((this.isValidField.Equals(value) != true)) {
                    this.isValidField = value;
                    this.RaisePropertyChanged("IsValid");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TripleNodeType", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public enum TripleNodeType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Uri = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Variable = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LocalItem = 2,
        // Names the client code uses: an entity node travels as Uri, a text node as Variable
        // (the service keeps display names and kinds as Variable nodes).
        Entity = Uri,
        Text = Variable,
        TextLiteral = Variable,
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfGuid", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0", ItemName="guid")]
    [System.SerializableAttribute()]
    public class ArrayOfGuid : System.Collections.ObjectModel.ObservableCollection<System.Guid> {
    }
}
