#pragma warning disable 1591

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ItemsACLs")]
	public class ItemsACL
	{
		
		private System.Guid _ItemId;
		
		private System.Guid _UserId;
		
		private bool _Read;
		
		private bool _Rename;
		
		private bool _AddTriples;
		
		private bool _SeeTriples;
		
		public ItemsACL()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ItemId", DbType="UniqueIdentifier NOT NULL")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserId", DbType="UniqueIdentifier NOT NULL")]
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
					this._UserId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Read]", Storage="_Read", DbType="Bit NOT NULL")]
		public bool Read
		{
			get
			{
				return this._Read;
			}
			set
			{
				if ((this._Read != value))
				{
					this._Read = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Rename", DbType="Bit NOT NULL")]
		public bool Rename
		{
			get
			{
				return this._Rename;
			}
			set
			{
				if ((this._Rename != value))
				{
					this._Rename = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AddTriples", DbType="Bit NOT NULL")]
		public bool AddTriples
		{
			get
			{
				return this._AddTriples;
			}
			set
			{
				if ((this._AddTriples != value))
				{
					this._AddTriples = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SeeTriples", DbType="Bit NOT NULL")]
		public bool SeeTriples
		{
			get
			{
				return this._SeeTriples;
			}
			set
			{
				if ((this._SeeTriples != value))
				{
					this._SeeTriples = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
