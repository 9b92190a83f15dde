#pragma warning disable 1591

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SharedSpacesACLs")]
	public class SharedSpacesACL
	{
		
		private System.Guid _SharedSpaceId;
		
		private System.Guid _UserId;
		
		private bool _IsOwner;
		
		private bool _Read;
		
		private bool _Write;
		
		public SharedSpacesACL()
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
					this._SharedSpaceId = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsOwner", DbType="Bit NOT NULL")]
		public bool IsOwner
		{
			get
			{
				return this._IsOwner;
			}
			set
			{
				if ((this._IsOwner != value))
				{
					this._IsOwner = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Write", DbType="Bit NOT NULL")]
		public bool Write
		{
			get
			{
				return this._Write;
			}
			set
			{
				if ((this._Write != value))
				{
					this._Write = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
