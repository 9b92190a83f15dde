/*
 * Plain storage types for facts, similarity results and saved workspace views, with a little
 * behaviour around rectangles and triple nodes. StorageRectangle builds a closed five-point ring
 * from its four corners. It turns that ring into a validated planar SqlGeometry polygon, and ToWKT
 * takes its text from that geometry. TripleNode keeps both a text and a Guid value, and Value
 * picks between them by NodeType. StorageTriple, InformationEntity and SimilarResultSet fill their
 * child objects in their constructors, so callers get non-null nodes, lists and entities without
 * further setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Types;

namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    #region Base Storage Types

    /// <summary>
    /// A point in two dimensions
    /// </summary>
    public class StoragePoint
    {
        /// <summary>
        /// X Coordinate
        /// </summary>
        public double X { get; set; }
        
        /// <summary>
        /// Y Coordinate
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Joins the coordinates with a single space into an "X Y" pair, the layout the rectangle's
        /// ring text is built from; the doubles are formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            string point = X + " " + Y;
            return point;
        }
    }

    /// <summary>
    /// A rectangle in two dimensions
    /// </summary>
    public class StorageRectangle
    {
        /// <summary>
        /// The top left coordinates of the rectangle.
        /// </summary>
        public StoragePoint A11 { get; set; }

        /// <summary>
        /// The bottom left of the rectangle.
        /// </summary>
        public StoragePoint A12 { get; set; }

        /// <summary>
        /// The bottom right of the rectangle
        /// </summary>
        public StoragePoint A21 { get; set; }

        /// <summary>
        /// The top right of the rectangle.
        /// </summary>
        public StoragePoint A22 { get; set; }

        /// <summary>
        /// The zoom level of the rectangle.
        /// </summary>
        public double ZoomLevel { get; set; }

        /// <summary>
        /// The date the rectangle was created.
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// The GUID of the rectangle.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The guid of the item this rectangle is attached to if an item is attached... or empty
        /// </summary>
        public Guid ItemId { get; set; }

        /// <summary>
        /// If <c>UseWKT</c> is true, then this is a WKT Polygon, otherwise this
        /// is <c>String.Empty</c>.
        /// </summary>
        public string WKT { get; set; }

        /// <summary>
        /// A boolean value indicating if the WKT should be used or not.
        /// </summary>
        public bool UseWKT { get; set; }

        public override string ToString()
        {
            // Lists the corners in the order A11, A12, A22, A21 and then A11 again, so the ring is
            // closed; with A11=(0,0), A12=(0,5), A22=(5,5), A21=(5,0) the result is "0 0,0 5,5 5,5
            // 0,0 0"; any null corner throws here.
            return this.A11.ToString() + "," + this.A12.ToString() + "," + this.A22.ToString() + "," + this.A21.ToString() + "," + this.A11.ToString();
        }
        
        /// <summary>
        /// Converts this storage rectangle to a sql geometry.
        /// </summary>
        /// <remarks>
        ///    The shape is made valid if it is malformed (ie. the lines intersect at points other than the vertices)
        /// </remarks>
        /// <returns></returns>
        public SqlGeometry ToSqlGeometry()
        {
            // Traces the same corner order as ToString, so the text ring and the geometry ring
            // always describe the same figure.
            SqlGeometryBuilder builder = new SqlGeometryBuilder();
            // The builder needs its SRID before BeginGeometry is called; 0 is given, and the
            // coordinates go in as plain planar values.
            builder.SetSrid(0);
            builder.BeginGeometry(OpenGisGeometryType.Polygon);
            // The figure starts at A11, and every corner is read directly, so a null corner fails
            // here or on the lines below.
            builder.BeginFigure(this.A11.X, this.A11.Y);
            builder.AddLine(this.A12.X, this.A12.Y);
            builder.AddLine(this.A22.X, this.A22.Y);
            builder.AddLine(this.A21.X, this.A21.Y);
            // A polygon ring has to end on its start point, so the last line returns to A11,
            // giving four edges from four corners.
            builder.AddLine(this.A11.X, this.A11.Y);
            builder.EndFigure();
            builder.EndGeometry();
            // MakeValid repairs the figure when its edges cross anywhere but at the corners, so
            // the returned shape may differ from the plain four-corner ring.
            SqlGeometry tempGeo = builder.ConstructedGeometry.MakeValid();
            return tempGeo;
        }

        /// <summary>
        /// Converts this storage rectangle into a WKT compliant string.
        /// </summary>
        /// <returns></returns>
        public string ToWKT()
        {
            // The text comes from the validated geometry, so it shows any repair MakeValid made
            // rather than the raw corners that ToString lists.
            string wkt = ToSqlGeometry().ToString().ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-us"));
            return wkt;
        }
    }

    #endregion Base Storage Types

    /// <summary>
    /// Defines the kinds of nodes for a triple
    /// </summary>
    public enum TripleNodeKind
    {
        /// <summary>
        /// The node is the subject for a triple
        /// </summary>
        Subject = 0,

        /// <summary>
        /// The given node is the predicate for a triple
        /// </summary>
        Predicate = 1,

        /// <summary>
        /// The given node is the object for the triple
        /// </summary>
        Object = 2
    }

    /// <summary>
    /// Defines the kinds of node types
    /// </summary>
    public enum TripleNodeType
    {
        /// <summary>
        /// Indicates the node is an external item.
        /// This can be interpreted to mean ANY node type.
        /// </summary>
        Uri = 0,

        /// <summary>
        /// Indicates the given node is a variable in a triple set.
        /// Used primarily for querying.
        /// </summary>
        Variable = 1,

        /// <summary>
        /// Indicates the given node is another entity that resides in the local storage
        /// </summary>
        LocalItem = 2
    }

    /// <summary>
    /// Defines a single node in the triple
    /// </summary>
    public class TripleNode
    {
        /// <summary>
        /// Stores the node type for this triple.
        /// 
        /// Defaults to TripleNodeType.Uri
        /// </summary>
        public TripleNodeType NodeType { get; set; }

        /// <summary>
        /// Stores the text version of the value field for serialization
        /// </summary>
        /// <remarks>
        /// The <c>Value</c> property returns the appropriate field based on the NodeType
        /// instead of returning this property.
        /// </remarks>
        public string TextValue
        {
            get
            {
                return m_textValue;
            }
            // No check is made on the value, so a null stored here is what Value returns for Uri
            // and Variable nodes.
            set
            {
                m_textValue = value;
            }
        }

        /// <summary>
        /// Stores the Guid version of the value field for serialization
        /// </summary>
        /// <remarks>
        /// The <c>Value</c> property returns the appropriate field based on the NodeType
        /// instead of returning this property.
        /// </remarks>
        public Guid GuidValue
        {
            get
            {
                return m_guidValue;
            }
            set
            {
                m_guidValue = value;
            }
        }

        #region Private Fields

        /// <summary>
        /// Starts as an empty string, so a node made with the default constructor has non-null text
        /// until a caller sets it.
        /// </summary>
        private string m_textValue = string.Empty;
        /// <summary>
        /// Starts as Guid.Empty and is set only through GuidValue, since no constructor takes a
        /// Guid.
        /// </summary>
        private Guid m_guidValue = Guid.Empty;
        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// Sets the <c>NodeType</c> to be <c>TripleNodeType.Uri</c>
        /// </summary>
        public TripleNode()
        {
        }

        /// <summary>
        /// Constructor for the triple node
        /// Sets the <c>NodeType</c> to be <c>TripleNodeType.Uri</c>
        /// </summary>
        /// <param name="nodeContent"></param>
        public TripleNode(string nodeContent)
        {
            // Only the text is set; NodeType stays at its default, which is Uri because Uri is the
            // enum's zero member.
            TextValue = nodeContent;
        }

        /// <summary>
        /// Constructor for the triple node
        /// </summary>
        /// <param name="nodeContent"></param>
        /// <param name="nodeType"></param>
        public TripleNode(string nodeContent, TripleNodeType nodeType)
        {
            // Even when nodeType is LocalItem only the text is stored, so Value reads GuidValue,
            // which has to be assigned separately.
            TextValue = nodeContent;
            NodeType = nodeType;
        }

        #endregion Constructors

        /// <summary>
        /// Returns the content of the node as a string based on the node type,
        /// local storage nodes are an exception, since they return a string based off
        /// a GUID
        /// </summary>
        public string Value
        {
            get
            {
                // Picks the backing field from NodeType, so changing NodeType after construction
                // changes what Value returns without touching either field.
                switch (NodeType)
                {
                    // Variable and Uri nodes both return the stored text unchanged.
                    case TripleNodeType.Variable:
                        return TextValue;
                    case TripleNodeType.Uri:
                        return TextValue;
                    // A LocalItem node ignores TextValue entirely and returns GuidValue in the
                    // Guid's default string form.
                    case TripleNodeType.LocalItem:
                        return GuidValue.ToString();
                    // Reached only when NodeType holds a number outside the three members, for
                    // example (TripleNodeType)5 set by a cast.
                    default:
                        return "BlankNode";
                }
            }
        }
    }

    /// <summary>
    /// Uniquely defines a single triple fact.  The triple itself is exactly this, one single triple
    /// with it's unique GUID and other markers of importance.
    /// </summary>
    public class StorageTriple
    {
        #region Constructors

        /// <summary>
        /// Default constructor for the triple.
        /// Creates a new subject, predicate, and object <see cref="StorageTypes.TripleNode"/>
        /// </summary>
        public StorageTriple()
        {
            // All three nodes are created here, so Subject, Predicate and Object are never null on
            // a new triple; each is a Uri node with empty text, while the Id and DateCreated keep
            // their defaults.
            Subject = new TripleNode();
            Object = new TripleNode();
            Predicate = new TripleNode();
        }

        #endregion Constructors

        /// <summary>
        /// Represents the triple storage Guid.
        /// </summary>
        public Guid InternalStorageTripleId { get; set; }

        /// <summary>
        /// Represents the Subject for the given triple.
        /// </summary>
        public TripleNode Subject { get; set; }

        /// <summary>
        /// Represents the Predicate for the given triple.
        /// </summary>
        public TripleNode Predicate { get; set; }

        /// <summary>
        /// Represents the Object for the given triple.
        /// </summary>
        public TripleNode Object { get; set; }

        /// <summary>
        /// Represents the date that the triple was created.
        /// </summary>
        public DateTime DateCreated { get; set; }
    }

    /// <summary>
    /// An entity that represents a single information entity.  This entity stores all the
    /// information about an entity that we have <see cref="StorageTypes.StorageTriple"/>.
    /// </summary>
    public class InformationEntity
    {
        #region Constructors

        /// <summary>
        /// Default constructor.  Sets the <c>InformationEntityId</c> to an empty guid and
        /// initializes a new triples set for <c>Triples</c>.
        /// </summary>
        public InformationEntity()
        {
            // Sets the same value the Guid default would give, so a new entity has the empty Guid
            // as its id until one is assigned.
            InformationEntityId = Guid.Empty;
            // Starts as an empty list, so callers can add triples at once without a null check.
            Triples = new List<StorageTriple>();
        }

        #endregion Constructors
        
        /// <summary>
        /// Returns a global Guid that represents this item uniquely.
        /// </summary>
        public Guid InformationEntityId { get; set; }

        /// <summary>
        /// Returns a List&lt;Triple&gt; of all the triples defined for this information entity.
        /// </summary>
        public List<StorageTriple> Triples { get; set; }

        /// <summary>
        /// The name used when rendering this item on the screen
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The global address of where more information can be found about this item
        /// </summary>
        public string GlobalUri { get; set; }

        /// <summary>
        /// The local address of where more information can be found about this item
        /// </summary>
        public string LocalUri { get; set; }

        /// <summary>
        /// The URI to where the thumbnail is located.
        /// </summary>
        public string ThumbnailUri { get; set; }

        /// <summary>
        /// The classification of this item
        /// <remarks>
        /// Supported values for background processing are:
        /// file: represents a single file
        /// webpage: represents a webpage
        /// topic: represents a topic entity (comes with a webpage on creation)
        /// </remarks>
        /// </summary>
        public string Classification { get; set; }

        /// <summary>
        /// The date this item was created.
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// The identity id (user).
        /// </summary>
        public int IdenityId { get; set; }
    }

    /// <summary>
    /// Small storage type for associating score with results
    /// </summary>
    public class SimilarResultSet
    {
        /// <summary>
        /// Creates an empty InformationEntity so Entity is non-null from the start; Score stays 0
        /// until it is set.
        /// </summary>
        public SimilarResultSet()
        {
            Entity = new InformationEntity();
        }

        /// <summary>
        /// The information entity that was found to be similar.
        /// </summary>
        public InformationEntity Entity { get; set; }

        /// <summary>
        /// The score of the item,, float to save space
        /// </summary>
        public float Score { get; set; }
    }

    #region Workspace Storage Types

    /// <summary>
    /// Defines a single view of a group of items in a workspace.
    /// </summary>
    public class WorkspaceViewItem
    {
        /// <summary>
        /// The unique view id for this view.
        /// </summary>
        public Guid ViewId { get; set; }

        /// <summary>
        /// The diplay name of the view item
        /// </summary>
        public string DisplayName { get; set; }
        
        /// <summary>
        /// The well-known text defining the current item view.
        /// </summary>
        public StorageRectangle WKT { get; set; }

        /// <summary>
        /// The location therumbnail for renderingview item.
        /// </summary>
        public string ThumbnailUri { get; set; }

        /// <summary>
        /// The date the item view was created.
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Returns true if the view was created by the user, false if it has been auto-generated.
        /// </summary>
        public bool UserCreated { get; set; }

        /// <summary>
        /// The factor by which the view is zoomed, 1.0 is 100%
        /// </summary>
        public double ZoomFactor { get; set; }

        /// <summary>
        /// The number of units the view has been offset from the x axis.
        /// </summary>
        public double OffsetX { get; set; }
        
        /// <summary>
        /// The number of units the view has been offset from the y axis
        /// </summary>
        public double OffsetY { get; set; }
    }
    #endregion Workspace Storage Types
}
