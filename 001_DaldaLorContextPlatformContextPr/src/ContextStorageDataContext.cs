/*
 * Exposes a relational store through a LINQ to SQL DataContext. Each table property hands out a
 * queryable Table<T> for one mapped entity class. Each attributed method forwards its arguments to
 * the stored procedure named in its FunctionAttribute. Every such call goes through the inherited
 * ExecuteMethodCall, which reads the calling method's attributes by reflection to build the
 * command, and the result is then cast to either a result set or an int return code. Instances
 * built through the default or single-argument constructors share one static attribute-based
 * mapping, and every constructor ends by invoking the OnCreated hook.
 */
#pragma warning disable 1591

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Reflection;
	using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="DefaultStore")]
	public partial class ContextStorageDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Used by every constructor that takes no mapping source. AttributeMappingSource builds
		/// the mapping from the Table, Column, Function and Parameter attributes, so changing those
		/// attributes changes the SQL that queries and procedure calls produce.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    #region Extensibility Method Definitions
    /// <summary>
    /// Partial hook called as the last step of every constructor. If no other part of the class
    /// supplies a body, the calls do nothing, so extra setup can live in another partial file
    /// without touching this one.
    /// </summary>
    partial void OnCreated();
    #endregion
		
		/// <summary>
		/// Takes its connection from the configuration entry DefaultStoreConnectionString through
		/// CreateConnection. That entry must exist, because CreateConnection reads the settings
		/// object's properties directly.
		/// </summary>
		public ContextStorageDataContext() : 
				base(CreateConnection(global::System.Configuration.ConfigurationManager.ConnectionStrings["DefaultStoreConnectionString"]), mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// A connection of the provider that the connection string names (DbProviderFactories), SqlClient when it names none.
		/// </summary>
		private static System.Data.IDbConnection CreateConnection(global::System.Configuration.ConnectionStringSettings settings)
		{
			// An empty or missing ProviderName falls back to System.Data.SqlClient, so a bare
			// connection string yields a SqlConnection. A provider name that is not registered
			// makes GetFactory throw before any connection exists.
			var connection = global::System.Data.Common.DbProviderFactories.GetFactory(string.IsNullOrEmpty(settings.ProviderName) ? "System.Data.SqlClient" : settings.ProviderName).CreateConnection();
			// The connection is returned unopened. DataContext opens a closed connection for each
			// query or SubmitChanges and closes it again afterwards.
			connection.ConnectionString = settings.ConnectionString;
			return connection;
		}
		
		/// <summary>
		/// The string goes straight to DataContext, which accepts a connection string or a database
		/// file path, together with the shared static mapping.
		/// </summary>
		public ContextStorageDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Uses a caller-supplied connection with the shared mapping. If the caller has already
		/// opened it, DataContext leaves it open after each operation.
		/// </summary>
		public ContextStorageDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Here the mappingSource parameter hides the static field, so the caller's mapping, not
		/// the shared one, reaches the base class.
		/// </summary>
		public ContextStorageDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Same as the previous overload, but for a connection object: the caller's mapping
		/// replaces the shared one.
		/// </summary>
		public ContextStorageDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Each table property calls GetTable on every read. A query built on it reaches the
		/// database only when it is enumerated, and inserts or deletes queued on it are written
		/// only by SubmitChanges.
		/// </summary>
		public System.Data.Linq.Table<FileTriple> FileTriples
		{
			get
			{
				return this.GetTable<FileTriple>();
			}
		}
		
		public System.Data.Linq.Table<Triple> Triples
		{
			get
			{
				return this.GetTable<Triple>();
			}
		}
		
		public System.Data.Linq.Table<Item> Items
		{
			get
			{
				return this.GetTable<Item>();
			}
		}
		
		/// <summary>
		/// WorkspaceView is also the row type that GetLatestView, GetViewById and
		/// GetTopWorkspaceViews return from procedures, so its column mappings must fit both this
		/// table and those result sets.
		/// </summary>
		public System.Data.Linq.Table<WorkspaceView> WorkspaceViews
		{
			get
			{
				return this.GetTable<WorkspaceView>();
			}
		}
		
		public System.Data.Linq.Table<EntityPositionTriple> EntityPositionTriples
		{
			get
			{
				return this.GetTable<EntityPositionTriple>();
			}
		}
		
		public System.Data.Linq.Table<Link> Links
		{
			get
			{
				return this.GetTable<Link>();
			}
		}
		
		public System.Data.Linq.Table<ItemsACL> ItemsACLs
		{
			get
			{
				return this.GetTable<ItemsACL>();
			}
		}
		
		public System.Data.Linq.Table<LinkLabelsACL> LinkLabelsACLs
		{
			get
			{
				return this.GetTable<LinkLabelsACL>();
			}
		}
		
		public System.Data.Linq.Table<SharedSpacesACL> SharedSpacesACLs
		{
			get
			{
				return this.GetTable<SharedSpacesACL>();
			}
		}
		
		public System.Data.Linq.Table<SharedSpace> SharedSpaces
		{
			get
			{
				return this.GetTable<SharedSpace>();
			}
		}
		
		public System.Data.Linq.Table<LinkLabel> LinkLabels
		{
			get
			{
				return this.GetTable<LinkLabel>();
			}
		}
		
		public System.Data.Linq.Table<Persona> Personas
		{
			get
			{
				return this.GetTable<Persona>();
			}
		}
		
		public System.Data.Linq.Table<PersonasToWindowsIdentity> PersonasToWindowsIdentities
		{
			get
			{
				return this.GetTable<PersonasToWindowsIdentity>();
			}
		}
		
		public System.Data.Linq.Table<TemporaryViewResult> TemporaryViewResults
		{
			get
			{
				return this.GetTable<TemporaryViewResult>();
			}
		}
		
		/// <summary>
		/// SearchResult doubles as the row type of SearchForEntityDisplayNames, so this table
		/// mapping and that procedure's result columns have to agree.
		/// </summary>
		public System.Data.Linq.Table<SearchResult> SearchResults
		{
			get
			{
				return this.GetTable<SearchResult>();
			}
		}
		
		public System.Data.Linq.Table<SemanticAction> SemanticActions
		{
			get
			{
				return this.GetTable<SemanticAction>();
			}
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetStreamIdForUncPath")]
		public ISingleResult<GetStreamIdForUncPathResult> GetStreamIdForUncPath([global::System.Data.Linq.Mapping.ParameterAttribute(Name="UncPath", DbType="NVarChar(512)")] string uncPath)
		{
			// ExecuteMethodCall reads the FunctionAttribute and ParameterAttributes from this
			// method's own MethodInfo and pairs them with the arguments by position. The values
			// must therefore follow the parameter list order, or they bind to the wrong procedure
			// parameters; the same holds for every method below.
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), uncPath);
			// The ISingleResult wraps the procedure's single result set and can be enumerated only
			// once; copy it with ToList to read it twice.
			return ((ISingleResult<GetStreamIdForUncPathResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetUncPathForStreamId")]
		public ISingleResult<GetUncPathForStreamIdResult> GetUncPathForStreamId([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="UniqueIdentifier")] System.Nullable<System.Guid> stream_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> option)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), stream_id, option);
			return ((ISingleResult<GetUncPathForStreamIdResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetTopResultsForFreeTextQuery")]
		public ISingleResult<GetTopResultsForFreeTextQueryResult> GetTopResultsForFreeTextQuery([global::System.Data.Linq.Mapping.ParameterAttribute(Name="TopResultsCount", DbType="Int")] System.Nullable<int> topResultsCount, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FreeTextQuery", DbType="NText")] string freeTextQuery)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), topResultsCount, freeTextQuery);
			return ((ISingleResult<GetTopResultsForFreeTextQueryResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.SearchForFiles")]
		public ISingleResult<SearchForFilesResult> SearchForFiles([global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileNameQuery", DbType="NVarChar(255)")] string fileNameQuery, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> maxResults)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), fileNameQuery, maxResults);
			return ((ISingleResult<SearchForFilesResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetTopSimilarFiles")]
		public ISingleResult<GetTopSimilarFilesResult> GetTopSimilarFiles([global::System.Data.Linq.Mapping.ParameterAttribute(Name="UncPath", DbType="NVarChar(255)")] string uncPath, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="MaxResults", DbType="Int")] System.Nullable<int> maxResults)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), uncPath, maxResults);
			return ((ISingleResult<GetTopSimilarFilesResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetItemGeometricalPosition")]
		public ISingleResult<GetItemGeometricalPositionResult> GetItemGeometricalPosition([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ItemId", DbType="UniqueIdentifier")] System.Nullable<System.Guid> itemId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), itemId);
			return ((ISingleResult<GetItemGeometricalPositionResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.ForgetAllGeometryPositionTriples")]
		public ISingleResult<ForgetAllGeometryPositionTriplesResult> ForgetAllGeometryPositionTriples([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Bit")] System.Nullable<bool> p1)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), p1);
			return ((ISingleResult<ForgetAllGeometryPositionTriplesResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// Same shape as ForgetAllGeometryPositionTriples, but it calls the geography procedure and
		/// returns its own result type.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.ForgetAllGeographyPositionTriples")]
		public ISingleResult<ForgetAllGeographyPositionTriplesResult> ForgetAllGeographyPositionTriples([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Bit")] System.Nullable<bool> p1)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), p1);
			return ((ISingleResult<ForgetAllGeographyPositionTriplesResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// The procedure's rows are materialized directly as WorkspaceView entities. Calling
		/// FirstOrDefault on the result therefore yields null when the procedure returns no rows.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetLatestView")]
		public ISingleResult<WorkspaceView> GetLatestView()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<WorkspaceView>)(result.ReturnValue));
		}
		
		/// <summary>
		/// Methods typed int, like this one, ForgetAll, RememberItemGeometricalPosition and
		/// UpdateView, return the procedure's RETURN value taken from ReturnValue. That is not a
		/// row count and not a result set.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.ForgetAllWorkspaceViews")]
		public int ForgetAllWorkspaceViews()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((int)(result.ReturnValue));
		}
		
		/// <summary>
		/// Takes no arguments; the int it returns is the procedure's return code.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.ForgetAll")]
		public int ForgetAll()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.RememberLatestView")]
		public ISingleResult<RememberLatestViewResult> RememberLatestView([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="UniqueIdentifier")] System.Nullable<System.Guid> workspaceId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(512)")] string polygonString, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(512)")] string displayNameString, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(512)")] string thumbnailUriString, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Float")] System.Nullable<double> zoomFactor, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Bit")] System.Nullable<bool> isUserCreated, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Float")] System.Nullable<double> offsetX, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Float")] System.Nullable<double> offsetY)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), workspaceId, polygonString, displayNameString, thumbnailUriString, zoomFactor, isUserCreated, offsetX, offsetY);
			return ((ISingleResult<RememberLatestViewResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetViewById")]
		public ISingleResult<WorkspaceView> GetViewById([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="UniqueIdentifier")] System.Nullable<System.Guid> workspaceViewId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), workspaceViewId);
			return ((ISingleResult<WorkspaceView>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetTopWorkspaceViews")]
		public ISingleResult<WorkspaceView> GetTopWorkspaceViews([global::System.Data.Linq.Mapping.ParameterAttribute(Name="Quantity", DbType="Int")] System.Nullable<int> quantity)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), quantity);
			return ((ISingleResult<WorkspaceView>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetLatestPointPosition")]
		public ISingleResult<GetLatestPointPositionResult> GetLatestPointPosition([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ItemId", DbType="UniqueIdentifier")] System.Nullable<System.Guid> itemId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), itemId);
			return ((ISingleResult<GetLatestPointPositionResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetIntersectedEntities")]
		public ISingleResult<GetIntersectedEntitiesResult> GetIntersectedEntities([global::System.Data.Linq.Mapping.ParameterAttribute(Name="WKT", DbType="NVarChar(512)")] string wKT)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), wKT);
			return ((ISingleResult<GetIntersectedEntitiesResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetEntitiesIdsLocatedWithinTemporaryView")]
		public ISingleResult<GetEntitiesIdsLocatedWithinTemporaryViewResult> GetEntitiesIdsLocatedWithinTemporaryView([global::System.Data.Linq.Mapping.ParameterAttribute(Name="WKT", DbType="NVarChar(512)")] string wKT)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), wKT);
			return ((ISingleResult<GetEntitiesIdsLocatedWithinTemporaryViewResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.SearchForEntityDisplayNames")]
		public ISingleResult<SearchResult> SearchForEntityDisplayNames([global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileNameQuery", DbType="NVarChar(255)")] string fileNameQuery, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> maxResults)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), fileNameQuery, maxResults);
			return ((ISingleResult<SearchResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetItemGeometricalPositions")]
		public ISingleResult<GetItemGeometricalPositionsResult> GetItemGeometricalPositions([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="UniqueIdentifier")] System.Nullable<System.Guid> itemId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), itemId);
			return ((ISingleResult<GetItemGeometricalPositionsResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetPositionById")]
		public ISingleResult<GetPositionByIdResult> GetPositionById([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="UniqueIdentifier")] System.Nullable<System.Guid> positionId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), positionId);
			return ((ISingleResult<GetPositionByIdResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetLatestPosition")]
		public ISingleResult<GetLatestPositionResult> GetLatestPosition([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ItemId", DbType="UniqueIdentifier")] System.Nullable<System.Guid> itemId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), itemId);
			return ((ISingleResult<GetLatestPositionResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// These three parameterless calls each return a distinct result type. The sequence can be
		/// read only once.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetAllIds")]
		public ISingleResult<GetAllIdsResult> GetAllIds()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<GetAllIdsResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetAllTopicsIds")]
		public ISingleResult<GetAllTopicsIdsResult> GetAllTopicsIds()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<GetAllTopicsIdsResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetAllTopicMinimapItems")]
		public ISingleResult<GetAllTopicMinimapItemsResult> GetAllTopicMinimapItems()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<GetAllTopicMinimapItemsResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetEntitiesIdsLocatedWithinTemporaryViewBeforeDate")]
		public ISingleResult<GetEntitiesIdsLocatedWithinTemporaryViewBeforeDateResult> GetEntitiesIdsLocatedWithinTemporaryViewBeforeDate([global::System.Data.Linq.Mapping.ParameterAttribute(Name="WKT", DbType="NVarChar(512)")] string wKT, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="DateBefore", DbType="DateTime")] System.Nullable<System.DateTime> dateBefore)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), wKT, dateBefore);
			return ((ISingleResult<GetEntitiesIdsLocatedWithinTemporaryViewBeforeDateResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// pointString and dateItemCreated bind under their C# names. The int result is the
		/// procedure's return code, not the stored row.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.RememberItemGeometricalPosition")]
		public int RememberItemGeometricalPosition([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="UniqueIdentifier")] System.Nullable<System.Guid> itemId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(512)")] string pointString, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> dateItemCreated)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), itemId, pointString, dateItemCreated);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetEntitiesIdsLocatedWithinViewport")]
		public ISingleResult<GetEntitiesIdsLocatedWithinViewportResult> GetEntitiesIdsLocatedWithinViewport([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="UniqueIdentifier")] System.Nullable<System.Guid> workspaceId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> dateBefore)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), workspaceId, dateBefore);
			return ((ISingleResult<GetEntitiesIdsLocatedWithinViewportResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetLatestPositionBeforeDate")]
		public ISingleResult<GetLatestPositionBeforeDateResult> GetLatestPositionBeforeDate([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="UniqueIdentifier")] System.Nullable<System.Guid> itemId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> dateBefore)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), itemId, dateBefore);
			return ((ISingleResult<GetLatestPositionBeforeDateResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetIntersectedEntitiesBeforeDate")]
		public ISingleResult<GetIntersectedEntitiesBeforeDateResult> GetIntersectedEntitiesBeforeDate([global::System.Data.Linq.Mapping.ParameterAttribute(Name="WKT", DbType="NVarChar(512)")] string wKT, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> beforeDate)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), wKT, beforeDate);
			return ((ISingleResult<GetIntersectedEntitiesBeforeDateResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// All four values bind under their C# names. The int is the procedure's return code, so
		/// the caller cannot read from it how many views were changed.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.UpdateView")]
		public int UpdateView([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="UniqueIdentifier")] System.Nullable<System.Guid> workspaceViewId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Bit")] System.Nullable<bool> userPinned, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> dateUpdated, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(512)")] string displayName)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), workspaceViewId, userPinned, dateUpdated, displayName);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetKeyphrases")]
		public ISingleResult<GetKeyphrasesResult> GetKeyphrases([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="UniqueIdentifier")] System.Nullable<System.Guid> entityId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> keyphrasesAmount)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), entityId, keyphrasesAmount);
			return ((ISingleResult<GetKeyphrasesResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetViewAfterDate")]
		public ISingleResult<GetViewAfterDateResult> GetViewAfterDate([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> dateBefore)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), dateBefore);
			return ((ISingleResult<GetViewAfterDateResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetViewBeforeDate")]
		public ISingleResult<GetViewBeforeDateResult> GetViewBeforeDate([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> dateBefore)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), dateBefore);
			return ((ISingleResult<GetViewBeforeDateResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// Parameterless; the rows are read into GetAllMinimapItemsResult.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetAllMinimapItems")]
		public ISingleResult<GetAllMinimapItemsResult> GetAllMinimapItems()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<GetAllMinimapItemsResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetMinimapItem")]
		public ISingleResult<GetMinimapItemResult> GetMinimapItem([global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestedItemId", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestedItemId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), requestedItemId);
			return ((ISingleResult<GetMinimapItemResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// Parameterless like GetAllMinimapItems, but it calls a separate procedure with its own
		/// result type.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetAllAvailableMinimapItems")]
		public ISingleResult<GetAllAvailableMinimapItemsResult> GetAllAvailableMinimapItems()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<GetAllAvailableMinimapItemsResult>)(result.ReturnValue));
		}
	}
}
#pragma warning restore 1591
