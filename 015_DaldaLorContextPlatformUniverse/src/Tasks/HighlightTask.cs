/*
 * Finds the entities related to one entity, or the ones most similar to it, through the
 * ContextProcessor. It copies them into models marked as highlighted, stores them in a list that
 * several tasks share under one lock, and passes them with the entity's latest position to a
 * callback on the window's dispatcher thread. InformationEntityId must be set before either
 * highlight method runs. ContextQueryProcessor returns the ids of the entities that meet the
 * current viewport, and ScreenEntities takes an entity's views off a canvas on that canvas's
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe
{
    /// <summary>
    /// One highlight of the things that belong with a thing: those related to it (HighlightFromSpace) or linked with
    /// it (HighlightFromSpaceConnectivity). The things found go to the callback with the position of the thing.
    /// </summary>
    public class HighlightTask
    {
        private readonly ContextProcessor m_contextProcessor;
        private readonly Action<Point, List<Models.InformationEntity>> m_found;
        private readonly ShellWindow m_window;
        /// <summary>
        /// List shared across tasks; it is only read or changed while holding
        /// m_lockerInformationEntities.
        /// </summary>
        private readonly List<Models.InformationEntity> m_threadInformationEntities;
        /// <summary>
        /// Every task that shares m_threadInformationEntities must get this same object, or the
        /// lock will not keep them apart.
        /// </summary>
        private readonly object m_lockerInformationEntities;
        private readonly ContextQueryProcessor m_contextQueryProcessor;

        public HighlightTask(ContextProcessor contextProcessor, Action<Point, List<Models.InformationEntity>> found, ShellWindow window,
            List<Models.InformationEntity> threadInformationEntities, object lockerInformationEntities, ContextQueryProcessor contextQueryProcessor,
            CancellationToken cancellationToken)
        {
            m_contextProcessor = contextProcessor;
            m_found = found;
            m_window = window;
            m_threadInformationEntities = threadInformationEntities;
            m_lockerInformationEntities = lockerInformationEntities;
            m_contextQueryProcessor = contextQueryProcessor;
            // Linked source: cancelling the outer token cancels this task, but cancelling this
            // task leaves the outer token alone.
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // Starts as an already completed task rather than null.
            PreviousTaskOperation = Task.FromResult(0);
            NewInformationEntities = new List<Models.InformationEntity>();
            HighlightType = HighlightTypes.HighlightSpace;
        }

        public CancellationTokenSource CancellationTokenSource { get; private set; }

        public HighlightTypes HighlightType { get; set; }

        public Task TaskOperation { get; set; }

        public Task PreviousTaskOperation { get; set; }

        public Guid InformationEntityId { get; set; }

        public List<Models.InformationEntity> NewInformationEntities { get; private set; }

        /// <summary>
        /// Takes the things found by the task before this one.
        /// </summary>
        public void LoadPreviousTaskData()
        {
            lock (m_lockerInformationEntities)
            {
                // ToList copies under the lock, so a later Clear and AddRange in another task's
                // Found leave this list unchanged.
                NewInformationEntities = m_threadInformationEntities.ToList();
            }
        }

        public void HighlightFromSpace()
        {
            ObservableCollection<InformationEntity> related;
            // Found runs only when the call reports success and gives a non-null collection.
            if (m_contextProcessor.Related(InformationEntityId, out related) && related != null)
            {
                Found(related);
            }
        }

        public void HighlightFromSpaceConnectivity()
        {
            InformationEntity entity;
            ObservableCollection<SimilarResultSet> similar;
            // If Get fails, Similar is never called because of short-circuit evaluation. At most
            // 20 similar results are asked for.
            if (m_contextProcessor.Get(InformationEntityId, out entity) && m_contextProcessor.Similar(entity, 20, out similar) && similar != null)
            {
                Found(similar.Select(s => s.Entity));
            }
        }

        private void Found(IEnumerable<InformationEntity> entities)
        {
            // Null entities are dropped, and each remaining one becomes a model with
            // IsViewHighlighted set to true.
            var found = entities.Where(e => e != null).Select(e => new Models.InformationEntity()
            {
                InformationEntityId = e.InformationEntityId,
                DisplayName = e.DisplayName,
                Classification = e.Classification,
                DateCreated = e.DateCreated,
                GlobalUri = e.GlobalUri,
                LocalUri = e.LocalUri,
                ThumbnailUri = e.ThumbnailUri,
                Triples = e.Triples,
                IsViewHighlighted = true
            }).ToList();
            // Returning here leaves the shared list and NewInformationEntities as they were. An
            // empty or cancelled result therefore keeps the previous highlight, and the callback
            // does not run. Cancellation is checked only at this point.
            if (found.Count == 0 || CancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            lock (m_lockerInformationEntities)
            {
                // The contents are replaced while holding the lock, so LoadPreviousTaskData sees
                // either the whole old set or the whole new set.
                m_threadInformationEntities.Clear();
                m_threadInformationEntities.AddRange(found);
            }
            NewInformationEntities = found;

            StorageRectangle position = new StorageRectangle();
            Point point = new Point();
            // Point stays at (0,0) when no position comes back or it has no A11 value.
            if (m_contextProcessor.GetLatestPositionBeforeDate(InformationEntityId, DateTime.Now, ref position) && position != null && position.A11 != null)
            {
                point = position.A11.ToPoint();
            }
            // Invoke blocks this worker thread until the callback has run on the window's UI
            // thread.
            m_window.Dispatcher.Invoke(() => m_found(point, found));
        }
    }

    /// <summary>
    /// Answers the queries of the highlights about the things of the workspace.
    /// </summary>
    public class ContextQueryProcessor
    {
        private readonly ContextProcessor m_contextProcessor;

        public ContextQueryProcessor(ContextProcessor contextProcessor)
        {
            m_contextProcessor = contextProcessor;
        }

        /// <summary>
        /// The viewport the workspace shows, kept by the ShellWindow.
        /// </summary>
        public StorageRectangle Viewport { get; set; }

        /// <summary>
        /// The things within the viewport, and the radius of the viewport around its center.
        /// </summary>
        public void HighlightSpaceConnectivityFromLocation(HighlightTypes highlightType, CancellationTokenSource cancellationTokenSource, out List<Guid> matchingInformationEntities, out double responseRadius)
        {
            matchingInformationEntities = new List<Guid>();
            responseRadius = 0;
            // A null or invalid viewport, or a cancel, gives an empty id list and a radius of 0.
            if (Viewport == null || !Viewport.IsValid() || cancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            var rect = Viewport.ToRect();
            // Half the larger side. For example, an 800 by 600 viewport gives a radius of 400.
            responseRadius = Math.Max(rect.Width, rect.Height) / 2;
            ArrayOfGuid ids;
            // Entities are added only when the call succeeds and returns ids. Otherwise the list
            // stays empty but the radius is still set.
            if (m_contextProcessor.GetIntersectedEntitiesBeforeDate(Viewport, DateTime.Now, out ids) && ids != null)
            {
                matchingInformationEntities.AddRange(ids);
            }
        }
    }

    /// <summary>
    /// The views of the things on the screen.
    /// </summary>
    public class ScreenEntities
    {
        private System.Windows.Controls.Canvas m_canvas;

        public ScreenEntities(System.Windows.Controls.Canvas canvas)
        {
            m_canvas = canvas;
        }

        /// <summary>
        /// Takes the views of a thing off the screen.
        /// </summary>
        public void RemoveFromScreen(Guid entityId)
        {
            // Invoke runs the removal on the canvas's dispatcher thread and waits for it to
            // finish.
            m_canvas.Dispatcher.Invoke(() =>
            {
                // ToList takes a snapshot first, because removing from Children while enumerating
                // it would throw. Every view with that id is removed, not only the first one.
                var views = m_canvas.Children.OfType<Controls.InformationEntityViewControl>().Where(v => v.InformationEntityId == entityId).ToList();
                foreach (var view in views)
                {
                    m_canvas.Children.Remove(view);
                }
            });
        }
    }
}
