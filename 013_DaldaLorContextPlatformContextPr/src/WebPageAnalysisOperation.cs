using System;
using System.Windows;

namespace DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders
{
    /// <summary>
    /// Description: a web page analysis that is under way: its token, where the page was put, its url and its entity.
    /// </summary>
    public class WebPageAnalysisOperation
    {
        public WebPageAnalysisOperation(Guid operationId, Point point, string webPageUrl, Guid entityId)
        {
            OperationId = operationId;
            Point = point;
            WebPageUrl = webPageUrl;
            EntityId = entityId;
        }

        public Guid OperationId { get; private set; }

        public Point Point { get; private set; }

        public string WebPageUrl { get; private set; }

        public Guid EntityId { get; private set; }
    }
}
