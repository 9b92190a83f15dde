/*
 * LINQ to SQL entity classes that map rows of dbo.Triples and dbo.Items, plus two plain
 * column-holder classes. Each Triple has three positions (subject, predicate, object). Each
 * position stores a node type, a variable, a URI and an optional key that points at an Item.
 * Triple's three Item references and Item's three Triple collections are paired by association
 * name and kept in step from both sides: assigning a reference adds the Triple to the Item's
 * matching collection, and adding to a collection sets the reference back. Setters on Triple and
 * Item raise PropertyChanging before a write and PropertyChanged after it, so a DataContext can
 * track changes. WorkspaceView and EntityPositionTriple only store values and raise nothing.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
	/// <summary>
	/// One row per triple. Each position's node type is a plain int with no range check in the
	/// setter, so any value is stored as given.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Triples")]
	public class Triple : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name. SendPropertyChanging passes it for
		/// every property, so a PropertyChanging listener cannot tell from the event which property
		/// is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key, not marked IsDbGenerated, so the value must come from the object. A new
		/// Triple holds Guid.Empty until it is assigned.
		/// </summary>
		private System.Guid _InternalTripleId;
		
		private int _SubjectNodeType;
		
		private int _PredicateNodeType;
		
		private int _ObjectNodeType;
		
		/// <summary>
		/// The variable and URI columns are NChar(512). SQL Server pads fixed-length nchar values
		/// with trailing spaces, so a value read back may not compare equal to the shorter string
		/// that was written.
		/// </summary>
		private string _SubjectVariable;
		
		private string _PredicateVariable;
		
		private string _ObjectVariable;
		
		private string _SubjectUri;
		
		private string _PredicateUri;
		
		private string _ObjectUri;
		
		/// <summary>
		/// Nullable foreign keys into dbo.Items. Null means that position is not linked to an Item.
		/// </summary>
		private System.Nullable<System.Guid> _SubjectLocalItemId;
		
		private System.Nullable<System.Guid> _PredicateLocalItemId;
		
		private System.Nullable<System.Guid> _ObjectLocalItemId;
		
		private System.DateTime _DateCreated;
		
		/// <summary>
		/// The three references behind PredicateItem, SubjectItem and ObjectItem. Each one's
		/// HasLoadedOrAssignedValue stays false until the reference is loaded or assigned, and that
		/// flag decides whether the matching key setter may still be used.
		/// </summary>
		private EntityRef<Item> _PredicateItem;
		
		private EntityRef<Item> _SubjectItem;
		
		private EntityRef<Item> _ObjectItem;
		
		/// <summary>
		/// Backing delegates for the two events. They are only replaced through the
		/// compare-exchange loops in the event accessors.
		/// </summary>
		private PropertyChangingEventHandler propertyChangingHandler = null;
		
		private PropertyChangedEventHandler propertyChangedHandler = null;
		
		/// <summary>
		/// Leaves all three references unassigned, so the three LocalItemId keys can be written
		/// directly until a reference is loaded or assigned.
		/// </summary>
		public Triple()
		{
			this._PredicateItem = default(EntityRef<Item>);
			this._SubjectItem = default(EntityRef<Item>);
			this._ObjectItem = default(EntityRef<Item>);
		}
		
		/// <summary>
		/// Every scalar setter here follows the same order: compare, raise PropertyChanging, write
		/// the field, then raise PropertyChanged with the property name.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InternalTripleId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid InternalTripleId
		{
			get
			{
				return this._InternalTripleId;
			}
			set
			{
				// Assigning the current value does nothing, so no events fire and a tracking
				// DataContext sees no change.
				if ((this._InternalTripleId != value))
				{
					this.SendPropertyChanging();
					this._InternalTripleId = value;
					this.SendPropertyChanged("InternalTripleId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubjectNodeType", DbType="Int NOT NULL")]
		public int SubjectNodeType
		{
			get
			{
				return this._SubjectNodeType;
			}
			set
			{
				if ((this._SubjectNodeType != value))
				{
					this.SendPropertyChanging();
					this._SubjectNodeType = value;
					this.SendPropertyChanged("SubjectNodeType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PredicateNodeType", DbType="Int NOT NULL")]
		public int PredicateNodeType
		{
			get
			{
				return this._PredicateNodeType;
			}
			set
			{
				if ((this._PredicateNodeType != value))
				{
					this.SendPropertyChanging();
					this._PredicateNodeType = value;
					this.SendPropertyChanged("PredicateNodeType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectNodeType", DbType="Int NOT NULL")]
		public int ObjectNodeType
		{
			get
			{
				return this._ObjectNodeType;
			}
			set
			{
				if ((this._ObjectNodeType != value))
				{
					this.SendPropertyChanging();
					this._ObjectNodeType = value;
					this.SendPropertyChanged("ObjectNodeType");
				}
			}
		}
		
		/// <summary>
		/// Strings are compared with !=, which is ordinal value equality. A string with different
		/// content, including the same text with padding, still counts as a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubjectVariable", DbType="NChar(512)")]
		public string SubjectVariable
		{
			get
			{
				return this._SubjectVariable;
			}
			set
			{
				if ((this._SubjectVariable != value))
				{
					this.SendPropertyChanging();
					this._SubjectVariable = value;
					this.SendPropertyChanged("SubjectVariable");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PredicateVariable", DbType="NChar(512)")]
		public string PredicateVariable
		{
			get
			{
				return this._PredicateVariable;
			}
			set
			{
				if ((this._PredicateVariable != value))
				{
					this.SendPropertyChanging();
					this._PredicateVariable = value;
					this.SendPropertyChanged("PredicateVariable");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectVariable", DbType="NChar(512)")]
		public string ObjectVariable
		{
			get
			{
				return this._ObjectVariable;
			}
			set
			{
				if ((this._ObjectVariable != value))
				{
					this.SendPropertyChanging();
					this._ObjectVariable = value;
					this.SendPropertyChanged("ObjectVariable");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubjectUri", DbType="NChar(512)")]
		public string SubjectUri
		{
			get
			{
				return this._SubjectUri;
			}
			set
			{
				if ((this._SubjectUri != value))
				{
					this.SendPropertyChanging();
					this._SubjectUri = value;
					this.SendPropertyChanged("SubjectUri");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PredicateUri", DbType="NChar(512)")]
		public string PredicateUri
		{
			get
			{
				return this._PredicateUri;
			}
			set
			{
				if ((this._PredicateUri != value))
				{
					this.SendPropertyChanging();
					this._PredicateUri = value;
					this.SendPropertyChanged("PredicateUri");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectUri", DbType="NChar(512)")]
		public string ObjectUri
		{
			get
			{
				return this._ObjectUri;
			}
			set
			{
				if ((this._ObjectUri != value))
				{
					this.SendPropertyChanging();
					this._ObjectUri = value;
					this.SendPropertyChanged("ObjectUri");
				}
			}
		}
		
		/// <summary>
		/// Raw key behind SubjectItem. It is matched against Item.ItemId through association
		/// Item_Triple1.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubjectLocalItemId", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> SubjectLocalItemId
		{
			get
			{
				return this._SubjectLocalItemId;
			}
			set
			{
				if ((this._SubjectLocalItemId != value))
				{
					// After SubjectItem has been loaded or assigned, changing the key directly
					// throws, so the key and the reference cannot disagree. Change SubjectItem
					// instead. Writing the same value passes because this check sits inside the
					// inequality test.
					if (this._SubjectItem.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SubjectLocalItemId = value;
					this.SendPropertyChanged("SubjectLocalItemId");
				}
			}
		}
		
		/// <summary>
		/// Raw key behind PredicateItem, matched through association Item_Triple.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PredicateLocalItemId", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> PredicateLocalItemId
		{
			get
			{
				return this._PredicateLocalItemId;
			}
			set
			{
				if ((this._PredicateLocalItemId != value))
				{
					// Same guard as for the subject: once PredicateItem is loaded or assigned,
					// only PredicateItem may change this key.
					if (this._PredicateItem.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._PredicateLocalItemId = value;
					this.SendPropertyChanged("PredicateLocalItemId");
				}
			}
		}
		
		/// <summary>
		/// Raw key behind ObjectItem, matched through association Item_Triple2.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectLocalItemId", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> ObjectLocalItemId
		{
			get
			{
				return this._ObjectLocalItemId;
			}
			set
			{
				if ((this._ObjectLocalItemId != value))
				{
					// Same guard: a loaded or assigned ObjectItem makes this key read-only through
					// its setter.
					if (this._ObjectItem.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ObjectLocalItemId = value;
					this.SendPropertyChanged("ObjectLocalItemId");
				}
			}
		}
		
		/// <summary>
		/// NOT NULL column whose CLR default is DateTime.MinValue, which SQL Server datetime cannot
		/// hold. Set it before the row is inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateCreated", DbType="DateTime NOT NULL")]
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
		/// Paired with Item.PredicateTriples by the shared name Item_Triple. The local
		/// PredicateLocalItemId is matched to the other side's ItemId.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Item_Triple", Storage="_PredicateItem", ThisKey="PredicateLocalItemId", OtherKey="ItemId", IsForeignKey=true)]
		public Item PredicateItem
		{
			get
			{
				return this._PredicateItem.Entity;
			}
			set
			{
				// The setter continues if the Item differs or the reference was never loaded or
				// assigned. The second case lets assigning null to a fresh Triple still mark the
				// reference as assigned.
				Item previousValue = this._PredicateItem.Entity;
				if (((previousValue != value) 
							|| (this._PredicateItem.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// Clear the reference before removing this Triple from the old Item's set.
					// That Remove calls detach_PredicateTriples, which sets PredicateItem to null.
					// Here previousValue is already null, equal to the new value, and the
					// reference is assigned, so that inner call does nothing instead of recursing.
					if ((previousValue != null))
					{
						this._PredicateItem.Entity = null;
						previousValue.PredicateTriples.Remove(this);
					}
					// Store the new reference before adding to the new Item's set. The Add calls
					// attach_PredicateTriples, which sets PredicateItem to the same Item. That
					// inner call finds it unchanged and already assigned, so it stops.
					this._PredicateItem.Entity = value;
					if ((value != null))
					{
						value.PredicateTriples.Add(this);
						// Writes the field directly because the key's own setter would now throw.
						// The key is copied once: an Item whose ItemId is G leaves
						// PredicateLocalItemId equal to G.
						this._PredicateLocalItemId = value.ItemId;
					}
					else
					{
						// Unlinking sets the key to null, so a save writes NULL for this position.
						this._PredicateLocalItemId = default(Nullable<System.Guid>);
					}
					// Only PredicateItem is reported as changed, even though the key field changed
					// too.
					this.SendPropertyChanged("PredicateItem");
				}
			}
		}
		
		/// <summary>
		/// Subject counterpart of PredicateItem. It is paired with Item.SubjectTriples through
		/// Item_Triple1 and keeps SubjectLocalItemId in step.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Item_Triple1", Storage="_SubjectItem", ThisKey="SubjectLocalItemId", OtherKey="ItemId", IsForeignKey=true)]
		public Item SubjectItem
		{
			get
			{
				return this._SubjectItem.Entity;
			}
			set
			{
				Item previousValue = this._SubjectItem.Entity;
				// Proceeds on a different Item or a never-assigned reference, so assigning null to
				// a fresh Triple still marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._SubjectItem.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// Clearing first makes the callback from detach_SubjectTriples a no-op, as in
					// the predicate case.
					if ((previousValue != null))
					{
						this._SubjectItem.Entity = null;
						previousValue.SubjectTriples.Remove(this);
					}
					// Assigning before Add makes the callback from attach_SubjectTriples find the
					// same Item and stop.
					this._SubjectItem.Entity = value;
					if ((value != null))
					{
						value.SubjectTriples.Add(this);
						this._SubjectLocalItemId = value.ItemId;
					}
					else
					{
						this._SubjectLocalItemId = default(Nullable<System.Guid>);
					}
					this.SendPropertyChanged("SubjectItem");
				}
			}
		}
		
		/// <summary>
		/// Object counterpart. It is paired with Item.ObjectTriples through Item_Triple2 and keeps
		/// ObjectLocalItemId in step.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Item_Triple2", Storage="_ObjectItem", ThisKey="ObjectLocalItemId", OtherKey="ItemId", IsForeignKey=true)]
		public Item ObjectItem
		{
			get
			{
				return this._ObjectItem.Entity;
			}
			set
			{
				Item previousValue = this._ObjectItem.Entity;
				// Same entry rule as the other two references: a different Item, or a reference
				// not yet loaded or assigned.
				if (((previousValue != value) 
							|| (this._ObjectItem.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// Clearing before Remove stops the recursion through detach_ObjectTriples.
					if ((previousValue != null))
					{
						this._ObjectItem.Entity = null;
						previousValue.ObjectTriples.Remove(this);
					}
					// Assigning before Add stops the recursion through attach_ObjectTriples. The
					// key is then copied straight into the field.
					this._ObjectItem.Entity = value;
					if ((value != null))
					{
						value.ObjectTriples.Add(this);
						this._ObjectLocalItemId = value.ItemId;
					}
					else
					{
						this._ObjectLocalItemId = default(Nullable<System.Guid>);
					}
					this.SendPropertyChanged("ObjectItem");
				}
			}
		}
		
		/// <summary>
		/// Lock-free subscription. Read the delegate, build the combined one, and swap it in only
		/// if the field still holds what was read. If another thread changed it in between,
		/// CompareExchange returns the newer delegate and the loop retries with that.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				PropertyChangingEventHandler currentHandler = propertyChangingHandler;
				PropertyChangingEventHandler expectedHandler;
				do
				{
					expectedHandler = currentHandler;
					// Delegate.Combine with a null first argument returns just the added handler,
					// so the first subscriber needs no special case.
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChangingHandler, (PropertyChangingEventHandler) System.Delegate.Combine(expectedHandler, value), expectedHandler);
				}
				while (((object)currentHandler != (object)expectedHandler));
			}
			remove
			{
				PropertyChangingEventHandler currentHandler = propertyChangingHandler;
				PropertyChangingEventHandler expectedHandler;
				do
				{
					expectedHandler = currentHandler;
					// Delegate.Remove drops the last matching occurrence. If the handler is
					// absent, the same delegate comes back and the exchange still succeeds.
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChangingHandler, (PropertyChangingEventHandler) System.Delegate.Remove(expectedHandler, value), expectedHandler);
				}
				while (((object)currentHandler != (object)expectedHandler));
			}
		}
		
		/// <summary>
		/// Same compare-exchange retry loop as PropertyChanging, applied to the changed handler.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler currentHandler = propertyChangedHandler;
				PropertyChangedEventHandler expectedHandler;
				do
				{
					expectedHandler = currentHandler;
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, (PropertyChangedEventHandler) System.Delegate.Combine(expectedHandler, value), expectedHandler);
				}
				while (((object)currentHandler != (object)expectedHandler));
			}
			remove
			{
				PropertyChangedEventHandler currentHandler = propertyChangedHandler;
				PropertyChangedEventHandler expectedHandler;
				do
				{
					expectedHandler = currentHandler;
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, (PropertyChangedEventHandler) System.Delegate.Remove(expectedHandler, value), expectedHandler);
				}
				while (((object)currentHandler != (object)expectedHandler));
			}
		}
		
		/// <summary>
		/// Called before every field write, always with the shared empty-name arguments.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((propertyChangingHandler != null))
			{
				propertyChangingHandler(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Allocates new arguments on each call so listeners receive the exact property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((propertyChangedHandler != null))
			{
				propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// One row per item. ItemId is the key that the three Triple foreign keys point to, and each of
	/// the three sets holds the Triples that use this Item in one position.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Items")]
	public class Item : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// The same shared empty-name arguments as in Triple, used for every PropertyChanging from
		/// this class.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ItemId;
		
		private string _LocalUri;
		
		private string _DisplayName;
		
		private string _ThumbnailUri;
		
		private string _Classification;
		
		private System.DateTime _DateCreated;
		
		/// <summary>
		/// Maps to column ItemIdentityId, which the database fills as an identity. It is 0 on a new
		/// Item until an insert reads the generated value back.
		/// </summary>
		private int _IdentityId;
		
		private EntitySet<Triple> _PredicateTriples;
		
		private EntitySet<Triple> _SubjectTriples;
		
		private EntitySet<Triple> _ObjectTriples;
		
		private PropertyChangingEventHandler propertyChangingHandler = null;
		
		private PropertyChangedEventHandler propertyChangedHandler = null;
		
		/// <summary>
		/// Each set gets attach and detach callbacks, so adding or removing a Triple sets or clears
		/// that Triple's matching reference. Removing a Triple also sets its key to null.
		/// </summary>
		public Item()
		{
			this._PredicateTriples = new EntitySet<Triple>(new Action<Triple>(this.attach_PredicateTriples), new Action<Triple>(this.detach_PredicateTriples));
			this._SubjectTriples = new EntitySet<Triple>(new Action<Triple>(this.attach_SubjectTriples), new Action<Triple>(this.detach_SubjectTriples));
			this._ObjectTriples = new EntitySet<Triple>(new Action<Triple>(this.attach_ObjectTriples), new Action<Triple>(this.detach_ObjectTriples));
		}
		
		/// <summary>
		/// Linked Triples copy this value into their key fields when they are attached. Changing it
		/// afterwards does not update their keys.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ItemId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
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
					this.SendPropertyChanging();
					this._ItemId = value;
					this.SendPropertyChanged("ItemId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LocalUri", DbType="NChar(512)")]
		public string LocalUri
		{
			get
			{
				return this._LocalUri;
			}
			set
			{
				if ((this._LocalUri != value))
				{
					this.SendPropertyChanging();
					this._LocalUri = value;
					this.SendPropertyChanged("LocalUri");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayName", DbType="NChar(512)")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ThumbnailUri", DbType="NChar(512)")]
		public string ThumbnailUri
		{
			get
			{
				return this._ThumbnailUri;
			}
			set
			{
				if ((this._ThumbnailUri != value))
				{
					this.SendPropertyChanging();
					this._ThumbnailUri = value;
					this.SendPropertyChanged("ThumbnailUri");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false on a nullable string, so a null here is treated as invalid for this
		/// column when the row is saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Classification", DbType="nchar(512)", CanBeNull=false)]
		public string Classification
		{
			get
			{
				return this._Classification;
			}
			set
			{
				if ((this._Classification != value))
				{
					this.SendPropertyChanging();
					this._Classification = value;
					this.SendPropertyChanged("Classification");
				}
			}
		}
		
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="ItemIdentityId", Storage="_IdentityId", DbType="int not null identity", IsDbGenerated=true)]
		public int IdentityId
		{
			get
			{
				return this._IdentityId;
			}
			set
			{
				if ((this._IdentityId != value))
				{
					this.SendPropertyChanging();
					this._IdentityId = value;
					this.SendPropertyChanged("IdentityId");
				}
			}
		}
		
		/// <summary>
		/// Paired with Triple.PredicateItem through Item_Triple. The setter calls Assign, which
		/// replaces the set's contents rather than swapping the instance, so the attach and detach
		/// callbacks stay wired.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Item_Triple", Storage="_PredicateTriples", ThisKey="ItemId", OtherKey="PredicateLocalItemId")]
		public EntitySet<Triple> PredicateTriples
		{
			get
			{
				return this._PredicateTriples;
			}
			set
			{
				this._PredicateTriples.Assign(value);
			}
		}
		
		/// <summary>
		/// Paired with Triple.SubjectItem through Item_Triple1. Assign replaces contents and keeps
		/// the callbacks.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Item_Triple1", Storage="_SubjectTriples", ThisKey="ItemId", OtherKey="SubjectLocalItemId")]
		public EntitySet<Triple> SubjectTriples
		{
			get
			{
				return this._SubjectTriples;
			}
			set
			{
				this._SubjectTriples.Assign(value);
			}
		}
		
		/// <summary>
		/// Paired with Triple.ObjectItem through Item_Triple2. Assign replaces contents and keeps
		/// the callbacks.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Item_Triple2", Storage="_ObjectTriples", ThisKey="ItemId", OtherKey="ObjectLocalItemId")]
		public EntitySet<Triple> ObjectTriples
		{
			get
			{
				return this._ObjectTriples;
			}
			set
			{
				this._ObjectTriples.Assign(value);
			}
		}
		
		/// <summary>
		/// Same compare-exchange retry loop as in Triple, so handlers added from several threads
		/// are not lost.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				PropertyChangingEventHandler currentHandler = propertyChangingHandler;
				PropertyChangingEventHandler expectedHandler;
				do
				{
					expectedHandler = currentHandler;
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChangingHandler, (PropertyChangingEventHandler) System.Delegate.Combine(expectedHandler, value), expectedHandler);
				}
				while (((object)currentHandler != (object)expectedHandler));
			}
			remove
			{
				PropertyChangingEventHandler currentHandler = propertyChangingHandler;
				PropertyChangingEventHandler expectedHandler;
				do
				{
					expectedHandler = currentHandler;
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChangingHandler, (PropertyChangingEventHandler) System.Delegate.Remove(expectedHandler, value), expectedHandler);
				}
				while (((object)currentHandler != (object)expectedHandler));
			}
		}
		
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler currentHandler = propertyChangedHandler;
				PropertyChangedEventHandler expectedHandler;
				do
				{
					expectedHandler = currentHandler;
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, (PropertyChangedEventHandler) System.Delegate.Combine(expectedHandler, value), expectedHandler);
				}
				while (((object)currentHandler != (object)expectedHandler));
			}
			remove
			{
				PropertyChangedEventHandler currentHandler = propertyChangedHandler;
				PropertyChangedEventHandler expectedHandler;
				do
				{
					expectedHandler = currentHandler;
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, (PropertyChangedEventHandler) System.Delegate.Remove(expectedHandler, value), expectedHandler);
				}
				while (((object)currentHandler != (object)expectedHandler));
			}
		}
		
		protected virtual void SendPropertyChanging()
		{
			if ((propertyChangingHandler != null))
			{
				propertyChangingHandler(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((propertyChangedHandler != null))
			{
				propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a Triple enters PredicateTriples. It notifies that this Item is changing, then
		/// sets the Triple's reference, which also copies ItemId into its key.
		/// </summary>
		private void attach_PredicateTriples(Triple entity)
		{
			this.SendPropertyChanging();
			entity.PredicateItem = this;
		}
		
		/// <summary>
		/// Runs when a Triple leaves PredicateTriples. Setting its reference to null also nulls its
		/// PredicateLocalItemId.
		/// </summary>
		private void detach_PredicateTriples(Triple entity)
		{
			this.SendPropertyChanging();
			entity.PredicateItem = null;
		}
		
		/// <summary>
		/// Subject counterpart of attach_PredicateTriples. The Triple's SubjectLocalItemId becomes
		/// this ItemId.
		/// </summary>
		private void attach_SubjectTriples(Triple entity)
		{
			this.SendPropertyChanging();
			entity.SubjectItem = this;
		}
		
		/// <summary>
		/// Subject counterpart of detach_PredicateTriples. It clears the reference and
		/// SubjectLocalItemId.
		/// </summary>
		private void detach_SubjectTriples(Triple entity)
		{
			this.SendPropertyChanging();
			entity.SubjectItem = null;
		}
		
		/// <summary>
		/// Object counterpart. The Triple's ObjectLocalItemId becomes this ItemId.
		/// </summary>
		private void attach_ObjectTriples(Triple entity)
		{
			this.SendPropertyChanging();
			entity.ObjectItem = this;
		}
		
		/// <summary>
		/// Object counterpart. It clears the reference and ObjectLocalItemId.
		/// </summary>
		private void detach_ObjectTriples(Triple entity)
		{
			this.SendPropertyChanging();
			entity.ObjectItem = null;
		}
	}
	
	/// <summary>
	/// Plain mapped class with no change notifications and no primary key; ViewId is an ordinary
	/// column. A DataContext can read it, but SubmitChanges cannot insert, update or delete it.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	public class WorkspaceView
	{
		
		private string _DisplayName;
		
		private System.DateTime _DateCreated;
		
		private string _ThumbnailUri;
		
		/// <summary>
		/// String column with CanBeNull=false, so reads expect a non-null value.
		/// </summary>
		private string _WKT;
		
		private bool _UserCreated;
		
		/// <summary>
		/// Stored in the column named ZoomLevel, not ZoomFactor.
		/// </summary>
		private double _ZoomFactor;
		
		private System.Guid _ViewId;
		
		private double _OffsetX;
		
		private double _OffsetY;
		
		public WorkspaceView()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayName", DbType="NVARCHAR(512)", CanBeNull=false)]
		public string DisplayName
		{
			get
			{
				return this._DisplayName;
			}
			set
			{
				// The equality test only skips a redundant write. No events are raised either way,
				// so a DataContext cannot see edits through notifications.
				if ((this._DisplayName != value))
				{
					this._DisplayName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateCreated", DbType="DATETIME")]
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
					this._DateCreated = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ThumbnailUri", DbType="NVARCHAR(512)", CanBeNull=false)]
		public string ThumbnailUri
		{
			get
			{
				return this._ThumbnailUri;
			}
			set
			{
				if ((this._ThumbnailUri != value))
				{
					this._ThumbnailUri = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WKT", DbType="NVARCHAR(512)", CanBeNull=false)]
		public string WKT
		{
			get
			{
				return this._WKT;
			}
			set
			{
				if ((this._WKT != value))
				{
					this._WKT = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserCreated", DbType="BIT")]
		public bool UserCreated
		{
			get
			{
				return this._UserCreated;
			}
			set
			{
				if ((this._UserCreated != value))
				{
					this._UserCreated = value;
				}
			}
		}
		
		/// <summary>
		/// The Name on the attribute maps this property to column ZoomLevel in queries.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="ZoomLevel", Storage="_ZoomFactor", DbType="FLOAT")]
		public double ZoomFactor
		{
			get
			{
				return this._ZoomFactor;
			}
			set
			{
				if ((this._ZoomFactor != value))
				{
					this._ZoomFactor = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ViewId", DbType="uniqueidentifier")]
		public System.Guid ViewId
		{
			get
			{
				return this._ViewId;
			}
			set
			{
				if ((this._ViewId != value))
				{
					this._ViewId = value;
				}
			}
		}
		
		/// <summary>
		/// Mapped to column OFFSETX. It is a double in SQL FLOAT, written unchanged.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="OFFSETX", Storage="_OffsetX", DbType="FLOAT")]
		public double OffsetX
		{
			get
			{
				return this._OffsetX;
			}
			set
			{
				if ((this._OffsetX != value))
				{
					this._OffsetX = value;
				}
			}
		}
		
		/// <summary>
		/// Mapped to column OFFSETY, the same way as OffsetX.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="OFFSETY", Storage="_OffsetY", DbType="FLOAT")]
		public double OffsetY
		{
			get
			{
				return this._OffsetY;
			}
			set
			{
				if ((this._OffsetY != value))
				{
					this._OffsetY = value;
				}
			}
		}
	}

	/// <summary>
	/// Pairs a position id and an item id with a WKT string and a creation time. ItemId here is an
	/// ordinary column with no association, so it gives no navigation to Item. With no primary key
	/// declared, rows are read-only through a DataContext.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	public class EntityPositionTriple
	{
		
		/// <summary>
		/// Ordinary uniqueidentifier column, not declared as a key.
		/// </summary>
		private System.Guid _PositionId;
		
		private System.Guid _ItemId;
		
		private string _WKT;

		private System.DateTime _DateCreated;
		
		public EntityPositionTriple()
		{
		}
		
		
		/// <summary>
		/// Not IsPrimaryKey, so it does not identify rows for change tracking.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PositionId", DbType="uniqueidentifier")]
		public System.Guid PositionId
		{
			get
			{
				return this._PositionId;
			}
			set
			{
				if ((this._PositionId != value))
				{
					this._PositionId = value;
				}
			}
		}
		
		/// <summary>
		/// Not linked through any association, so no reference to Item is loaded from it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ItemId", DbType="uniqueidentifier")]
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
		
		/// <summary>
		/// CanBeNull=false, like WKT in WorkspaceView.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WKT", DbType="NVARCHAR(512)", CanBeNull=false)]
		public string WKT
		{
			get
			{
				return this._WKT;
			}
			set
			{
				if ((this._WKT != value))
				{
					this._WKT = value;
				}
			}
		}
		
		/// <summary>
		/// A DateTime that was never set holds DateTime.MinValue, which a SQL datetime column
		/// cannot store.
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
					this._DateCreated = value;
				}
			}
		}	
	}	
}
#pragma warning restore 1591
