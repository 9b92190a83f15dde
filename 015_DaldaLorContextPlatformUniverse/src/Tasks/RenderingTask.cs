using System;
using System.Threading;

namespace DaldaLor.ContextPlatform.Universe
{
    /// <summary>
    /// One load of the entities within a viewport; a newer load cancels the older ones.
    /// </summary>
    public class RenderingTask
    {
        public RenderingTask(Guid id, CancellationTokenSource cancellationTokenSource)
        {
            this.Id = id;
            this.CancellationTokenSource = cancellationTokenSource;
        }

        public Guid Id { get; private set; }

        public CancellationTokenSource CancellationTokenSource { get; private set; }
    }

    /// <summary>
    /// One change of the views of the entities when the zoom crosses a semantic zoom level.
    /// </summary>
    public class SemanticZoomViewChangeTask : RenderingTask
    {
        public SemanticZoomViewChangeTask(Guid id, CancellationTokenSource cancellationTokenSource)
            : base(id, cancellationTokenSource)
        {
        }
    }
}
