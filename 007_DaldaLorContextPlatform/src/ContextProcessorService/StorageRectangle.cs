namespace DaldaLor.ContextPlatform.ContextProcessorService {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="StorageRectangle", Namespace="http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class StorageRectangle : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private StoragePoint a11Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private StoragePoint a12Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private StoragePoint a21Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private StoragePoint a22Field;
        
        private double zoomLevelField;
        
        private System.DateTime dateCreatedField;
        
        private System.Guid idField;
        
        private System.Guid itemIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string wKTField;
        
        private bool useWKTField;
        
        public StorageRectangle() {
            this.UseWKT = false;
        }
        
        public void Setup(System.Windows.Point A11, System.Windows.Point A12, System.Windows.Point A21, System.Windows.Point A22) {
            StorageRectangle source = new StorageRectangle();
            source.A11 = new StoragePoint();
            source.A12 = new StoragePoint();
            source.A21 = new StoragePoint();
            source.A22 = new StoragePoint();
            source.A11.X = A11.X;
            source.A11.Y = A11.Y;
            source.A12.X = A12.X;
            source.A12.Y = A12.Y;
            source.A21.X = A21.X;
            source.A21.Y = A21.Y;
            source.A22.X = A22.X;
            source.A22.Y = A22.Y;
            
            string wkt = ContextProcessorServiceExtensions.ToWKT(source);
            System.Data.SqlTypes.SqlString sqlString = new System.Data.SqlTypes.SqlString(wkt);
            System.Data.SqlTypes.SqlChars sqlChars = new System.Data.SqlTypes.SqlChars(sqlString);
            Microsoft.SqlServer.Types.SqlGeometry geometry = Microsoft.SqlServer.Types.SqlGeometry.STPolyFromText(sqlChars, 0);
            
            System.Data.SqlTypes.SqlBoolean isValid = geometry.STIsValid();
            if (isValid.IsFalse) {
                geometry = geometry.MakeValid();
            }
            
            sqlChars = geometry.STAsText();
            sqlString = sqlChars.ToSqlString();
            this.UseWKT = true;
            this.WKT = sqlString.Value;
            
            System.Collections.Generic.List<System.Windows.Point> points = System.Linq.Enumerable.ToList(SqlGeometryHelper.GetPointsFromSqlGeometry(geometry));
            if (points.Count >= 4) {
                this.A11 = new StoragePoint() { X = points[0].X, Y = points[0].Y };
                this.A12 = new StoragePoint() { X = points[1].X, Y = points[1].Y };
                this.A21 = new StoragePoint() { X = points[3].X, Y = points[3].Y };
                this.A22 = new StoragePoint() { X = points[2].X, Y = points[2].Y };
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public StoragePoint A11 {
            get {
                return this.a11Field;
            }
            set {
                if ((object.ReferenceEquals(this.a11Field, value) != true)) {
                    this.a11Field = value;
                    this.RaisePropertyChanged("A11");
                }
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public StoragePoint A12 {
            get {
                return this.a12Field;
            }
            set {
                if ((object.ReferenceEquals(this.a12Field, value) != true)) {
                    this.a12Field = value;
                    this.RaisePropertyChanged("A12");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public StoragePoint A21 {
            get {
                return this.a21Field;
            }
            set {
                if ((object.ReferenceEquals(this.a21Field, value) != true)) {
                    this.a21Field = value;
                    this.RaisePropertyChanged("A21");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public StoragePoint A22 {
            get {
                return this.a22Field;
            }
            set {
                if ((object.ReferenceEquals(this.a22Field, value) != true)) {
                    this.a22Field = value;
                    this.RaisePropertyChanged("A22");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public double ZoomLevel {
            get {
                return this.zoomLevelField;
            }
            set {
                if ((this.zoomLevelField.Equals(value) != true)) {
                    this.zoomLevelField = value;
                    this.RaisePropertyChanged("ZoomLevel");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public System.DateTime DateCreated {
            get {
                return this.dateCreatedField;
            }
            set {
                if ((this.dateCreatedField.Equals(value) != true)) {
                    this.dateCreatedField = value;
                    this.RaisePropertyChanged("DateCreated");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public System.Guid Id {
            get {
                return this.idField;
            }
            set {
                if ((this.idField.Equals(value) != true)) {
                    this.idField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=7)]
        public System.Guid ItemId {
            get {
                return this.itemIdField;
            }
            set {
                if ((this.itemIdField.Equals(value) != true)) {
                    this.itemIdField = value;
                    this.RaisePropertyChanged("ItemId");
                }
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string WKT
        {
            get
            {
                return this.wKTField;
            }
            set
            {
                if ((object.ReferenceEquals(this.wKTField, value) != true))
                {
                    this.wKTField = value;
                    this.RaisePropertyChanged("WKT");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=9)]
        public bool UseWKT {
            get {
                return this.useWKTField;
            }
            set {
                if ((this.useWKTField.Equals(value) != true)) {
                    this.useWKTField = value;
                    this.RaisePropertyChanged("UseWKT");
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
}
