/*
 * Represents one row of the dbo.FileTriples table for LINQ to SQL, linking a stream_id key to a
 * local URI, a display name and a UNC path. Each property setter compares the new value with the
 * stored one. Only when they differ does it raise PropertyChanging before writing the field and
 * PropertyChanged, with the property name, after it, so a data context that tracks changes can
 * record the edit.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    [Table(Name="dbo.FileTriples")]
    public class FileTriple : INotifyPropertyChanging, INotifyPropertyChanged
    {
        //--------------------------------
	    // Declarations
        //----
        private Guid _stream_id;

        private string _LocalUri;

        private string _DisplayName;

        private string _UncPath;
	
        /// <summary>
        /// A single shared instance with an empty property name is passed for every
        /// PropertyChanging notification, so nothing is allocated per change, but listeners cannot
        /// tell from it which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;


        public FileTriple()
        {
        }


        /// <summary>
        /// stream_id is the primary key, so it is the value that identifies this row when it is
        /// updated or deleted.
        /// </summary>
        [Column(Storage="_stream_id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
        public System.Guid stream_id
        {
            get
            {
                return this._stream_id;
            }
            set
            {
                // Assigning a value equal to the current one raises neither event.
                if ((this._stream_id != value))
                {
                    this.SendPropertyChanging();
                    this._stream_id = value;
                    this.SendPropertyChanged("stream_id");
                }
            }
        }

        [Column(Storage="_LocalUri", DbType="NVarChar(512)")]
        public string LocalUri
        {
            get
            {
                return this._LocalUri;
            }
            set
            {
                // String inequality here is ordinal and case-sensitive, so a value that differs
                // only in letter case still counts as a change and raises both events.
                if ((this._LocalUri != value))
                {
                    this.SendPropertyChanging();
                    this._LocalUri = value;
                    this.SendPropertyChanged("LocalUri");
                }
            }
        }
        
        [Column(Storage="_DisplayName", DbType="NChar(512)")]
        public string DisplayName
        {
            get
            {
                return this._DisplayName;
            }
            set
            {
                if ((this._DisplayName != value))
                {
                    this.SendPropertyChanging();
                    this._DisplayName = value;
                    this.SendPropertyChanged("DisplayName");
                }
            }
        }
        
        [Column(Storage="_UncPath", DbType="nvarchar(512)")]
        public string UncPath
        {
            get
            {
                return this._UncPath;
            }
            set
            {
                if ((this._UncPath != value))
                {
                    this.SendPropertyChanging();
                    this._UncPath = value;
                    this.SendPropertyChanged("UncPath");
                }
            }
        }

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Unlike the shared changing arguments, a fresh event-args object carries the property
        /// name, so PropertyChanged listeners learn which column was set.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
