/*
 * Declares LINQ to SQL entity classes. Each class maps to a table through TableAttribute, and each
 * public property maps to a column through ColumnAttribute, whose Storage names the private field
 * that LINQ to SQL reads and writes directly. Link, LinkLabel, Persona and
 * PersonasToWindowsIdentity raise PropertyChanging before, and PropertyChanged after, any setter
 * call that actually changes a value, and LINQ to SQL change tracking can use these events.
 * SharedSpace, TemporaryViewResult and SearchResult raise no events. The last two carry an empty
 * table name and a single column, so they act as row shapes for query results rather than as
 * tables.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;
using System;
namespace DaldaLor.ContextPlatform.ContextProcessorService
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Links")]
	public class Link : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared args instance with an empty property name is passed for every changing event.
		/// An empty name conventionally means any property may change, so listeners learn that an
		/// edit is starting but not which column.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		/// <summary>
		/// Because each ColumnAttribute names its field in Storage, LINQ to SQL fills these fields
		/// directly when it loads rows, so materialising a Link raises no change events.
		/// </summary>
		private System.Guid _LinkId;
		
		private System.Guid _Entity1Id;
		
		private System.Guid _Entity2Id;
		
		private string _Description;
		
		private double _Score;
		
		private System.DateTime _DateCreated;
		
		private System.Nullable<System.Guid> _LinkLabelId;
		
		public Link()
		{
		}
		
		/// <summary>
		/// This is the only column marked IsPrimaryKey, so LINQ to SQL uses LinkId alone to
		/// identify the row when it submits updates or deletes; changing it on a tracked object
		/// changes which row that object claims to be.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LinkId", DbType="uniqueidentifier", IsPrimaryKey=true)]
		public System.Guid LinkId
		{
			get
			{
				return this._LinkId;
			}
			set
			{
				// Assigning the value already held is a no-op: no events fire, so the entity is
				// not reported as modified.
				if ((this._LinkId != value))
				{
					// Changing is raised before the field is written so that a listener can still
					// read the old value; Changed follows with the property name once the new
					// value is stored.
					this.SendPropertyChanging();
					this._LinkId = value;
					this.SendPropertyChanged("LinkId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Entity1Id", DbType="uniqueidentifier")]
		public System.Guid Entity1Id
		{
			get
			{
				return this._Entity1Id;
			}
			set
			{
				if ((this._Entity1Id != value))
				{
					this.SendPropertyChanging();
					this._Entity1Id = value;
					this.SendPropertyChanged("Entity1Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Entity2Id", DbType="uniqueidentifier")]
		public System.Guid Entity2Id
		{
			get
			{
				return this._Entity2Id;
			}
			set
			{
				if ((this._Entity2Id != value))
				{
					this.SendPropertyChanging();
					this._Entity2Id = value;
					this.SendPropertyChanged("Entity2Id");
				}
			}
		}
		
		/// <summary>
		/// nchar(512) is fixed length, so SQL Server pads stored text with spaces. For example,
		/// "abc" comes back as "abc" plus 509 spaces, and an in-memory comparison with the unpadded
		/// string then fails. CanBeNull=false declares that the column rejects null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="nchar(512)", CanBeNull=false)]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		/// <summary>
		/// The SQL float type maps to a double, so Score is compared with exact double equality in
		/// the guard below.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Score", DbType="float")]
		public double Score
		{
			get
			{
				return this._Score;
			}
			set
			{
				if ((this._Score != value))
				{
					this.SendPropertyChanging();
					this._Score = value;
					this.SendPropertyChanged("Score");
				}
			}
		}
		
		/// <summary>
		/// SQL datetime keeps time only to about 3 ms steps, so a value read back after saving can
		/// differ slightly from the DateTime that was assigned here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateCreated", DbType="datetime")]
		public System.DateTime DateCreated
		{
			get
			{
				return this._DateCreated;
			}
			set
			{
				if ((this._DateCreated != value))
				{
					this.SendPropertyChanging();
					this._DateCreated = value;
					this.SendPropertyChanged("DateCreated");
				}
			}
		}
		
		/// <summary>
		/// Nullable Guid, so a Link may carry no label. The != guard treats null and null as equal,
		/// and null against any Guid as different, so clearing a set label raises events once.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LinkLabelId", DbType="uniqueidentifier")]
		public System.Nullable<System.Guid> LinkLabelId
		{
			get
			{
				return this._LinkLabelId;
			}
			set
			{
				if ((this._LinkLabelId != value))
				{
					this.SendPropertyChanging();
					this._LinkLabelId = value;
					this.SendPropertyChanged("LinkLabelId");
				}
			}
		}
		
		/// <summary>
		/// Both events are plain field-like events; with no subscribers they stay null, which is
		/// why the Send methods check before invoking.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Virtual so that a subclass can hook or suppress notification; the null check makes the
		/// call a no-op when nobody listens.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A fresh args object is built per call because, unlike the changing event, it carries the
		/// specific property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	/// <summary>
	/// No column here is marked as primary key, so LINQ to SQL cannot identify SharedSpace rows to
	/// update or delete; it can still read them.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SharedSpaces")]
	public class SharedSpace
	{
		
		private System.Guid _SharedSpaceId;
		
		private string _PrimaryLocationUrl;
		
		public SharedSpace()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SharedSpaceId", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid SharedSpaceId
		{
			get
			{
				return this._SharedSpaceId;
			}
			set
			{
				if ((this._SharedSpaceId != value))
				{
					// The setter only stores the value, so no listener is told about edits to this
					// class.
					this._SharedSpaceId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PrimaryLocationUrl", DbType="NChar(512) NOT NULL", CanBeNull=false)]
		public string PrimaryLocationUrl
		{
			get
			{
				return this._PrimaryLocationUrl;
			}
			set
			{
				// PrimaryLocationUrl is also NChar(512), so values read back are space-padded to
				// 512 characters.
				if ((this._PrimaryLocationUrl != value))
				{
					this._PrimaryLocationUrl = value;
				}
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.LinkLabels")]
	public class LinkLabel : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Same role as in Link: one shared empty-name args instance for every changing
		/// notification on LinkLabel.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private string _DisplayName;
		
		private System.Guid _LinkLabelId;
		
		public LinkLabel()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayName", DbType="NChar(512) NOT NULL", CanBeNull=false)]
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
		
		/// <summary>
		/// LinkLabelId is the key here, and a Link refers to a label by holding the same Guid in
		/// its nullable LinkLabelId. No association attribute ties the two, so queries must join
		/// them explicitly.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LinkLabelId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid LinkLabelId
		{
			get
			{
				return this._LinkLabelId;
			}
			set
			{
				if ((this._LinkLabelId != value))
				{
					this.SendPropertyChanging();
					this._LinkLabelId = value;
					this.SendPropertyChanged("LinkLabelId");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Personas")]
	public class Persona : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		/// <summary>
		/// UserId is the primary key; tracked Persona rows are matched to database rows by this
		/// value.
		/// </summary>
		private System.Guid _UserId;
		
		private string _DisplayName;
		
		private string _IdentityUri;
		
		private string _Password;
		
		private System.Nullable<System.Guid> _RelatedItemId;
		
		private string _UserName;
		
		public Persona()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid UserId
		{
			get
			{
				return this._UserId;
			}
			set
			{
				if ((this._UserId != value))
				{
					this.SendPropertyChanging();
					this._UserId = value;
					this.SendPropertyChanged("UserId");
				}
			}
		}
		
		/// <summary>
		/// DisplayName, IdentityUri and Password are all NChar(512) and non-null, so each is stored
		/// and returned space-padded to 512 characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayName", DbType="NChar(512) NOT NULL", CanBeNull=false)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IdentityUri", DbType="NChar(512) NOT NULL", CanBeNull=false)]
		public string IdentityUri
		{
			get
			{
				return this._IdentityUri;
			}
			set
			{
				if ((this._IdentityUri != value))
				{
					this.SendPropertyChanging();
					this._IdentityUri = value;
					this.SendPropertyChanged("IdentityUri");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Password", DbType="NChar(512) NOT NULL", CanBeNull=false)]
		public string Password
		{
			get
			{
				return this._Password;
			}
			set
			{
				if ((this._Password != value))
				{
					this.SendPropertyChanging();
					this._Password = value;
					this.SendPropertyChanged("Password");
				}
			}
		}
		
		/// <summary>
		/// Nullable, so a Persona may have no related item; the guard handles null the same way as
		/// LinkLabelId in Link.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RelatedItemId", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> RelatedItemId
		{
			get
			{
				return this._RelatedItemId;
			}
			set
			{
				if ((this._RelatedItemId != value))
				{
					this.SendPropertyChanging();
					this._RelatedItemId = value;
					this.SendPropertyChanged("RelatedItemId");
				}
			}
		}
		
		/// <summary>
		/// nchar(200) pads UserName to 200 characters, so lookups by an unpadded name in memory
		/// must trim the stored value first.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserName", DbType="nchar(200)", CanBeNull=false)]
		public string UserName
		{
			get
			{
				return this._UserName;
			}
			set
			{
				if ((this._UserName != value))
				{
					this.SendPropertyChanging();
					this._UserName = value;
					this.SendPropertyChanged("UserName");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// Each row pairs a PersonaId with a SID string. No association attribute is declared, so
	/// moving from here to the matching Persona takes an explicit join on PersonaId = UserId.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PersonasToWindowsIdentities")]
	public class PersonasToWindowsIdentity : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private System.Guid _PersonaToWindowsIdentityId;
		
		private System.Guid _PersonaId;
		
		private string _SID;
		
		public PersonasToWindowsIdentity()
		{
		}
		
		/// <summary>
		/// This separate Guid key lets the same PersonaId appear in several rows, each with its own
		/// SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PersonaToWindowsIdentityId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid PersonaToWindowsIdentityId
		{
			get
			{
				return this._PersonaToWindowsIdentityId;
			}
			set
			{
				if ((this._PersonaToWindowsIdentityId != value))
				{
					this.SendPropertyChanging();
					this._PersonaToWindowsIdentityId = value;
					this.SendPropertyChanged("PersonaToWindowsIdentityId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PersonaId", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid PersonaId
		{
			get
			{
				return this._PersonaId;
			}
			set
			{
				if ((this._PersonaId != value))
				{
					this.SendPropertyChanging();
					this._PersonaId = value;
					this.SendPropertyChanged("PersonaId");
				}
			}
		}
		
		/// <summary>
		/// Stored padded to 512 characters. SQL Server equality ignores trailing spaces, but
		/// comparing the loaded value with a SID string in .NET needs a trim.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", DbType="NChar(512) NOT NULL", CanBeNull=false)]
		public string SID
		{
			get
			{
				return this._SID;
			}
			set
			{
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// The empty table name maps the class to no table. It only gives a shape to result rows that
	/// carry one TempItemId column, and with no key and no notifications its instances are not
	/// tracked for updates.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	public class TemporaryViewResult
	{
		
		private string _TempItemId;
		
		public TemporaryViewResult()
		{
		}
		
		/// <summary>
		/// Non-null varchar text column. The setter stores the value without raising any event.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TempItemId", DbType="varchar(36)", CanBeNull=false)]
		public string TempItemId
		{
			get
			{
				return this._TempItemId;
			}
			set
			{
				if ((this._TempItemId != value))
				{
					this._TempItemId = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Like TemporaryViewResult, this is a table-less result shape that holds only an ItemId per
	/// row.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	public class SearchResult
	{
		
		private System.Guid _ItemId;
		
		public SearchResult()
		{
		}
		
		/// <summary>
		/// No DbType is given, so LINQ to SQL infers the column type from the Guid property
		/// whenever it needs one.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ItemId")]
		public System.Guid ItemId
		{
			get
			{
				return this._ItemId;
			}
			set
			{
				if ((this._ItemId != value))
				{
					this._ItemId = value;
				}
			}
		}
	}
}
