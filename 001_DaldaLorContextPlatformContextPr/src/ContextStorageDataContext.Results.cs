/*
 * Declares the LINQ to SQL result classes for the data context's stored procedures, with compiler
 * warning 1591 (missing XML comment on a public member) switched off until the restore at the end
 * of the file. Each property's Column attribute gives the SQL type. A type marked NOT NULL maps to
 * a plain value type, and a nullable one maps to Nullable<T> or string, so a NULL in that column
 * has a value to land in. The classes are partial, so other declarations can add members without
 * touching these.
 */
#pragma warning disable 1591

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
	using System.Data.Linq.Mapping;
	
	// The row shapes of the stored procedures that ContextStorageDataContext maps; columns bind by name.
	public partial class GetStreamIdForUncPathResult
	{
		/// <summary>
		/// The lowercase name must match the procedure's column name as returned, so it is not
		/// renamed to .NET style.
		/// </summary>
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid stream_id { get; set; }
	}
	
	public partial class GetUncPathForStreamIdResult
	{
		/// <summary>
		/// Column1 is the name given to a result column that has no name in the procedure's SELECT;
		/// renaming the property would leave it unfilled.
		/// </summary>
		[Column(DbType="NVarChar(MAX)")] public string Column1 { get; set; }
	}
	
	public partial class GetTopResultsForFreeTextQueryResult
	{
		[Column(DbType="NVarChar(MAX)")] public string Column1 { get; set; }
	}
	
	public partial class SearchForFilesResult
	{
		[Column(DbType="NVarChar(MAX)")] public string Column1 { get; set; }
	}
	
	public partial class GetTopSimilarFilesResult
	{
		/// <summary>
		/// SQL Real is a 4-byte float and maps to float, while the Float columns below are 8-byte
		/// and map to double.
		/// </summary>
		[Column(DbType="Real NOT NULL")] public float Score { get; set; }
		[Column(DbType="NVarChar(MAX)")] public string FileNamespacePath { get; set; }
	}
	
	public partial class GetItemGeometricalPositionResult
	{
		/// <summary>
		/// The column allows NULL, so X and Y can each come back without a value; read them through
		/// HasValue.
		/// </summary>
		[Column(DbType="Float")] public System.Nullable<double> X { get; set; }
		[Column(DbType="Float")] public System.Nullable<double> Y { get; set; }
	}
	
	public partial class ForgetAllGeometryPositionTriplesResult
	{
	}
	
	public partial class ForgetAllGeographyPositionTriplesResult
	{
	}
	
	public partial class RememberLatestViewResult
	{
	}
	
	public partial class GetLatestPointPositionResult
	{
		[Column(DbType="Float")] public System.Nullable<double> X { get; set; }
		[Column(DbType="Float")] public System.Nullable<double> Y { get; set; }
	}
	
	public partial class GetIntersectedEntitiesResult
	{
		/// <summary>
		/// Unlike the NOT NULL ids in the other results, TempItemId is nullable, so a row may carry
		/// no id.
		/// </summary>
		[Column(DbType="UniqueIdentifier")] public System.Nullable<System.Guid> TempItemId { get; set; }
	}
	
	public partial class GetEntitiesIdsLocatedWithinTemporaryViewResult
	{
		[Column(DbType="UniqueIdentifier")] public System.Nullable<System.Guid> TempItemId { get; set; }
	}
	
	public partial class GetItemGeometricalPositionsResult
	{
		[Column(DbType="NVarChar(MAX)")] public string Column1 { get; set; }
		/// <summary>
		/// The unnamed text column comes back with the row's PositionId and DateCreated, which are
		/// never NULL.
		/// </summary>
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid PositionId { get; set; }
		[Column(DbType="DateTime NOT NULL")] public System.DateTime DateCreated { get; set; }
	}
	
	public partial class GetPositionByIdResult
	{
		[Column(DbType="NVarChar(MAX)")] public string Column1 { get; set; }
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid ItemId { get; set; }
		[Column(DbType="DateTime NOT NULL")] public System.DateTime DateCreated { get; set; }
	}
	
	public partial class GetLatestPositionResult
	{
		[Column(DbType="NVarChar(MAX)")] public string Column1 { get; set; }
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid PositionId { get; set; }
	}
	
	public partial class GetAllIdsResult
	{
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid ItemId { get; set; }
	}
	
	public partial class GetAllTopicsIdsResult
	{
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid ItemId { get; set; }
	}
	
	public partial class GetAllTopicMinimapItemsResult
	{
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid ItemId { get; set; }
		/// <summary>
		/// Each minimap row carries both the Guid ItemId and an int ItemIdentityId.
		/// </summary>
		[Column(DbType="Int NOT NULL")] public int ItemIdentityId { get; set; }
		[Column(DbType="NVarChar(MAX)")] public string Position { get; set; }
		[Column(DbType="DateTime NOT NULL")] public System.DateTime DateCreated { get; set; }
	}
	
	public partial class GetEntitiesIdsLocatedWithinTemporaryViewBeforeDateResult
	{
		[Column(DbType="UniqueIdentifier")] public System.Nullable<System.Guid> TempItemId { get; set; }
	}
	
	public partial class GetEntitiesIdsLocatedWithinViewportResult
	{
		[Column(DbType="UniqueIdentifier")] public System.Nullable<System.Guid> TempItemId { get; set; }
	}
	
	public partial class GetLatestPositionBeforeDateResult
	{
		[Column(DbType="NVarChar(MAX)")] public string Column1 { get; set; }
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid PositionId { get; set; }
	}
	
	public partial class GetIntersectedEntitiesBeforeDateResult
	{
		/// <summary>
		/// Although the name is close to GetIntersectedEntitiesResult, this shape returns ItemId as
		/// a non-null Guid rather than a nullable TempItemId.
		/// </summary>
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid ItemId { get; set; }
	}
	
	public partial class GetKeyphrasesResult
	{
		[Column(DbType="NVarChar(MAX)")] public string keyphrase { get; set; }
		/// <summary>
		/// The property keeps the column's lowercase name; Score is a 4-byte Real, as in
		/// GetTopSimilarFilesResult.
		/// </summary>
		[Column(DbType="Real NOT NULL")] public float Score { get; set; }
	}
	
	public partial class GetViewAfterDateResult
	{
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid ViewId { get; set; }
	}
	
	public partial class GetViewBeforeDateResult
	{
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid ViewId { get; set; }
	}
	
	public partial class GetAllMinimapItemsResult
	{
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid ItemId { get; set; }
		[Column(DbType="Int NOT NULL")] public int ItemIdentityId { get; set; }
		[Column(DbType="NVarChar(MAX)")] public string Position { get; set; }
		[Column(DbType="DateTime NOT NULL")] public System.DateTime DateCreated { get; set; }
	}
	
	public partial class GetMinimapItemResult
	{
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid ItemId { get; set; }
		[Column(DbType="Int NOT NULL")] public int ItemIdentityId { get; set; }
		[Column(DbType="NVarChar(MAX)")] public string Position { get; set; }
	}
	
	public partial class GetAllAvailableMinimapItemsResult
	{
		[Column(DbType="UniqueIdentifier NOT NULL")] public System.Guid ItemId { get; set; }
		[Column(DbType="Int NOT NULL")] public int ItemIdentityId { get; set; }
		[Column(DbType="NVarChar(MAX)")] public string Position { get; set; }
		[Column(DbType="DateTime NOT NULL")] public System.DateTime DateCreated { get; set; }
		/// <summary>
		/// Classification is the only column this shape adds to GetAllMinimapItemsResult, and it
		/// may be null.
		/// </summary>
		[Column(DbType="NVarChar(512)")] public string Classification { get; set; }
	}
}
#pragma warning restore 1591
