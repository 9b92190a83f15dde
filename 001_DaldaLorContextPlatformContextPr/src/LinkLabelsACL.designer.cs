#pragma warning disable 1591

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.LinkLabelsACLs")]
	public class LinkLabelsACL
	{
		
		private System.Guid _LinkLabelId;
		
		private System.Guid _UserId;
		
		private bool _IsOwner;
		
		private bool _Read;
		
		private bool _AddLinks;
		
		public LinkLabelsACL()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LinkLabelId", DbType="UniqueIdentifier NOT NULL")]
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
					this._LinkLabelId = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AddLinks", DbType="Bit NOT NULL")]
		public bool AddLinks
		{
			get
			{
				return this._AddLinks;
			}
			set
			{
				if ((this._AddLinks != value))
				{
					this._AddLinks = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
