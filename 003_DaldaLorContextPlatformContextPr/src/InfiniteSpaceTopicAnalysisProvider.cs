using Microsoft.SqlServer.Types;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows;

namespace DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders
{
    public  class InfiniteSpaceTopicAnalysisProvider
    {
        /// <summary>
        /// Finds the main topic for the given workspace area: the only topic, or the one closest to the centre of the area.
        /// </summary>
        /// <returns>Returns the id of the main topic, or Guid.Empty when there is none</returns>
        public Guid GetMainTopicIdForGivenSpace(SqlGeometry workspaceRectangle, List<InputData> inputData)
        {
            //for ranking.
            List<TopicAnalysisResult> resultSet = new List<TopicAnalysisResult>();
            Guid mainTopicId = Guid.Empty;

            //get all topics
            var topics = inputData.Where(f => f.IsTopic == true).ToList();
            if (topics.Count > 0)
            {
                if (topics.Count == 1)
                {
                    mainTopicId = topics.First().ItemId;
                }
                else
                {
                    //find the closest topic
                    //wsr = centre of the current view (workingspacerectangle).
                    SqlGeometry origin = workspaceRectangle.STCentroid();
                    List<SqlGeometry> topicCuesTemp = new List<SqlGeometry>();

                    //build list of points geometries
                    foreach (InputData d in topics)
                    {
                        //Geometry for Point 

                        Point point1 = new Point(d.GeometryPosition.STCentroid().STX.Value, d.GeometryPosition.STCentroid().STY.Value);

                        //Build Point Geometry
                        SqlGeometryBuilder myGeometryBuilder = new SqlGeometryBuilder();
                        myGeometryBuilder.SetSrid(0);
                        myGeometryBuilder.BeginGeometry(OpenGisGeometryType.Point);
                        myGeometryBuilder.BeginFigure(point1.X, point1.Y);
                        myGeometryBuilder.EndFigure();
                        myGeometryBuilder.EndGeometry();

                        topicCuesTemp.Add(myGeometryBuilder.ConstructedGeometry);
                    }

                    //get nearest point
                    var nearestResult = SpatialHelper.ReportNearestPoint(origin, topicCuesTemp);
                    if (nearestResult.Count > 0)
                    {
                        SqlGeometry point = nearestResult.First().Geometry;
                        //with the resulting point look into the topicCues for the item.
                        List<InputData> temp = topics.Where(n => n.GeometryPosition.STCentroid().STX.Value == point.STX.Value && n.GeometryPosition.STCentroid().STY.Value == point.STY.Value).ToList();
                        if (temp.Count > 0)
                        {
                            mainTopicId = temp.First().ItemId;
                        }
                    }
                }



            }
            return mainTopicId;
        }

    }

    public class TopicAnalysisResult
    {
        public int Rank { get; set; }
        public Guid TopicId { get; set; }
    }

    public class InputData
    {
        public Guid ItemId { get; set; }
        public SqlGeometry GeometryPosition { get; set; }
        public bool IsTopic { get; set; }
    }
}
