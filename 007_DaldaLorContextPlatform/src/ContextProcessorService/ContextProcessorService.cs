using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Runtime;
using System.Threading.Tasks;
using DaldaLor.ContextPlatform.Ontology;
using System.Collections.ObjectModel;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "InformationEntity", Namespace = "http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public class InformationEntity : IExtensibleDataObject, INotifyPropertyChanged
    {
        public delegate void ThumbnailLoadedEventHandler(object sender, ImageSource thumbnail);
        public event ThumbnailLoadedEventHandler ThumbnailLoaded;

        private ContextProcessor m_storageContext;
        public ContextProcessor StorageContext
        {
            get { return this.m_storageContext; }
            set
            {
                this.m_storageContext = value;
            }
        }

        private ImageSource m_thumbnail;
        public ImageSource Thumbnail
        {
            get
            {
                return this.m_thumbnail;
            }
            internal set
            {
                this.m_thumbnail = value;
            }
        }

        public Kinds GetKind()
        {
            if (this.Classification?.TrimEnd(' ') == Ontology.Constants.Meanings.Task) return Kinds.Text;
            else if (this.Classification?.TrimEnd(' ') == Ontology.Constants.Meanings.Topic) return Kinds.Text;
            else return Kinds.IconText;
        }

        public bool IsPdf(ContextProcessor storageContext)
        {
            bool retVal = false;
            var retTriples = String.Empty;
            if(storageContext.GetData(this, out retTriples) == true)
            {
                if(retTriples.TrimEnd(' ').Contains(".pdf") == true)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        public bool IsFile(ContextProcessor storageContext)
        {
            bool retVal = false;

            var infEntity = this;
            var triples = infEntity.Triples;
            if (triples == null) return retVal;
            var kindOfTriples = triples.Where(t => t.Predicate.NodeType == TripleNodeType.Variable &&
                t.Predicate.TextValue.TrimEnd(' ') == Ontology.Constants.KindOf).ToList();
            if(kindOfTriples.Count > 0)
            {
                var fileKindTriples = kindOfTriples.Where(f => f.Object.NodeType == TripleNodeType.Variable &&
                    f.Object.TextValue.TrimEnd(' ') == Ontology.Constants.File).ToList();
                if(fileKindTriples.Count > 0)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        public bool IsFile2(ContextProcessor storageContext)
        {
            bool retVal = false;

            ObservableCollection<StorageTriple> triples = new ObservableCollection<StorageTriple>();
            if(storageContext.GetTriples(this.InformationEntityId, out triples) == true)
            {
                var kindOfTriples = triples.Where(t => t.Predicate.NodeType == TripleNodeType.Variable &&
                    t.Predicate.TextValue.TrimEnd(' ') == Ontology.Constants.KindOf).ToList();
                if(kindOfTriples.Count > 0)
                {
                    var fileKindTriples = kindOfTriples.Where(f => f.Object.NodeType == TripleNodeType.Variable &&
                        f.Object.TextValue.TrimEnd(' ') == Ontology.Constants.File).ToList();
                    if(fileKindTriples.Count > 0)
                    {
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        private string m_errorMessage;
        public string ErrorMessage
        {
            get
            {
                return this.m_errorMessage;
            }
            internal set
            {
                this.m_errorMessage = value;
            }
        }

        public async Task<ImageSource> TryGetThumbnail(ContextProcessor storageContext)
        {
            ImageSource result = null;
            await Task.Run(() =>
            {
                if (storageContext.GetThumbnailFromCache(this.InformationEntityId, out result))
                {
                    if (this.ThumbnailLoaded != null) this.ThumbnailLoaded(this, result);
                }
            });
            return result;
        }

        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        private Guid InformationEntityIdField;

        [OptionalField]
        private ObservableCollection<StorageTriple> TriplesField;

        [OptionalField]
        private string DisplayNameField;

        [OptionalField]
        private string GlobalUriField;

        [OptionalField]
        private string LocalUriField;

        [OptionalField]
        private string ThumbnailUriField;

        [OptionalField]
        private string ClassificationField;

        private DateTime DateCreatedField;

        private int IdenityIdField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMember(IsRequired = true)]
        public Guid InformationEntityId
        {
            get
            {
                return this.InformationEntityIdField;
            }
            set
            {
                if ((this.InformationEntityIdField.Equals(value) != true))
                {
                    this.InformationEntityIdField = value;
                    this.RaisePropertyChanged("InformationEntityId");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public ObservableCollection<StorageTriple> Triples
        {
            get
            {
                return this.TriplesField;
            }
            set
            {
                if ((object.ReferenceEquals(this.TriplesField, value) != true))
                {
                    this.TriplesField = value;
                    this.RaisePropertyChanged("Triples");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string DisplayName
        {
            get
            {
                return this.DisplayNameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.DisplayNameField, value) != true))
                {
                    this.DisplayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public string GlobalUri
        {
            get
            {
                return this.GlobalUriField;
            }
            set
            {
                if ((object.ReferenceEquals(this.GlobalUriField, value) != true))
                {
                    this.GlobalUriField = value;
                    this.RaisePropertyChanged("GlobalUri");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 4)]
        public string LocalUri
        {
            get
            {
                return this.LocalUriField;
            }
            set
            {
                if ((object.ReferenceEquals(this.LocalUriField, value) != true))
                {
                    this.LocalUriField = value;
                    this.RaisePropertyChanged("LocalUri");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 5)]
        public string ThumbnailUri
        {
            get
            {
                return this.ThumbnailUriField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ThumbnailUriField, value) != true))
                {
                    this.ThumbnailUriField = value;
                    this.RaisePropertyChanged("ThumbnailUri");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 6)]
        public string Classification
        {
            get
            {
                return this.ClassificationField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ClassificationField, value) != true))
                {
                    this.ClassificationField = value;
                    this.RaisePropertyChanged("Classification");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 7)]
        public DateTime DateCreated
        {
            get
            {
                return this.DateCreatedField;
            }
            set
            {
                if ((this.DateCreatedField.Equals(value) != true))
                {
                    this.DateCreatedField = value;
                    this.RaisePropertyChanged("DateCreated");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 8)]
        public int IdenityId
        {
            get
            {
                return this.IdenityIdField;
            }
            set
            {
                if ((this.IdenityIdField.Equals(value) != true))
                {
                    this.IdenityIdField = value;
                    this.RaisePropertyChanged("IdenityId");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "MinimapItem", Namespace = "http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    public class MinimapItem : IExtensibleDataObject, INotifyPropertyChanged
    {
        private bool m_deleted = false;
        public bool Deleted
        {
            get { return this.m_deleted; }
            set
            {
                this.m_deleted = value;
            }
        }

        public double OffsetX
        {
            get { return this.x1; }
        }

        private Rect m_bounds = Rect.Empty;

        // For live loading (binding) we need to get the
        // Context.
        private ContextProcessor m_storageContext;
        public ContextProcessor Context
        {
            get { return this.m_storageContext; }
            set
            {
                this.m_storageContext = value;
            }
        }

        public double OffsetY
        {
            get { return this.y1; }
        }

        public double Width
        {
            get
            {
                var width = this.x2 - this.x1;
                if (width > 0d) return width;
                else return 102d;
            }
        }

        public double Height
        {
            get
            {
                var height = this.y2 - this.y1;
                if (height > 0d) return height;
                else return 40d;
            }
        }

        public Rect Bounds
        {
            get
            {
                if (this.m_bounds.IsEmpty || this.m_bounds != new Rect(this.x1, this.y1, this.Width, this.Height))
                {
                    this.m_bounds = new Rect(this.x1, this.y1, this.Width, this.Height);
                }
                return this.m_bounds;
            }
        }

        public MinimapItem Copy()
        {
            return new MinimapItem()
            {
                ClusterId = this.ClusterId,
                Context = this.Context,
                Deleted = this.Deleted,
                EntityId = this.EntityId,
                IdentityId = this.IdentityId,
                x1 = this.x1,
                x2 = this.x2,
                y1 = this.y1,
                y2 = this.y2,
                DateCreated = this.DateCreated,
                Classification = this.Classification,
                ThumbnailUri = this.ThumbnailUri,
                LocalUri = this.LocalUri,
                Thumbnail = this.Thumbnail
            };
        }

        private ImageSource m_thumbnail = null;
        public ImageSource Thumbnail
        {
            get { return this.m_thumbnail; }
            internal set
            {
                this.m_thumbnail = value;
            }
        }

        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        private Guid EntityIdField;

        private double x1Field;

        private double y1Field;

        private double x2Field;

        private double y2Field;

        private Guid ClusterIdField;

        private int IdentityIdField;

        private DateTime DateCreatedField;

        [OptionalField]
        private string ClassificationField;

        [OptionalField]
        private string ThumbnailUriField;

        [OptionalField]
        private string LocalUriField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMember(IsRequired = true)]
        public Guid EntityId
        {
            get
            {
                return this.EntityIdField;
            }
            set
            {
                if ((this.EntityIdField.Equals(value) != true))
                {
                    this.EntityIdField = value;
                    this.RaisePropertyChanged("EntityId");
                }
            }
        }

        [DataMember(IsRequired = true)]
        public double x1
        {
            get
            {
                return this.x1Field;
            }
            set
            {
                if ((this.x1Field.Equals(value) != true))
                {
                    this.x1Field = value;
                    this.RaisePropertyChanged("x1");
                }
            }
        }

        [DataMember(IsRequired = true)]
        public double y1
        {
            get
            {
                return this.y1Field;
            }
            set
            {
                if ((this.y1Field.Equals(value) != true))
                {
                    this.y1Field = value;
                    this.RaisePropertyChanged("y1");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 3)]
        public double x2
        {
            get
            {
                return this.x2Field;
            }
            set
            {
                if ((this.x2Field.Equals(value) != true))
                {
                    this.x2Field = value;
                    this.RaisePropertyChanged("x2");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 4)]
        public double y2
        {
            get
            {
                return this.y2Field;
            }
            set
            {
                if ((this.y2Field.Equals(value) != true))
                {
                    this.y2Field = value;
                    this.RaisePropertyChanged("y2");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 5)]
        public Guid ClusterId
        {
            get
            {
                return this.ClusterIdField;
            }
            set
            {
                if ((this.ClusterIdField.Equals(value) != true))
                {
                    this.ClusterIdField = value;
                    this.RaisePropertyChanged("ClusterId");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 6)]
        public int IdentityId
        {
            get
            {
                return this.IdentityIdField;
            }
            set
            {
                if ((this.IdentityIdField.Equals(value) != true))
                {
                    this.IdentityIdField = value;
                    this.RaisePropertyChanged("IdentityId");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 7)]
        public DateTime DateCreated
        {
            get
            {
                return this.DateCreatedField;
            }
            set
            {
                if ((this.DateCreatedField.Equals(value) != true))
                {
                    this.DateCreatedField = value;
                    this.RaisePropertyChanged("DateCreated");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 8)]
        public string Classification
        {
            get
            {
                return this.ClassificationField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ClassificationField, value) != true))
                {
                    this.ClassificationField = value;
                    this.RaisePropertyChanged("Classification");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 9)]
        public string ThumbnailUri
        {
            get
            {
                return this.ThumbnailUriField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ThumbnailUriField, value) != true))
                {
                    this.ThumbnailUriField = value;
                    this.RaisePropertyChanged("ThumbnailUri");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 10)]
        public string LocalUri
        {
            get
            {
                return this.LocalUriField;
            }
            set
            {
                if ((object.ReferenceEquals(this.LocalUriField, value) != true))
                {
                    this.LocalUriField = value;
                    this.RaisePropertyChanged("LocalUri");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
