/*
 * Keeps a zoomable canvas of entity view controls in step with what the context processor stores
 * for the visible area. The visible area is turned into a four-corner storage rectangle, and the
 * current view can be saved as a PNG thumbnail plus position and zoom. LoadEntitiesWithinViewport
 * cancels any running rendering tasks and starts a new one. RenderEntitiesWithinViewport then runs
 * off the UI thread and sends every control read and write through Dispatcher.Invoke to move, add
 * or remove controls. Visibility follows the priority slider and the timeline, highlighting
 * follows the search and selection lists, and new tasks and topics reach the canvas only after a
 * successful publish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.Universe.Controls;
using DaldaLor.ContextPlatform.Universe.Utils;

using System.ComponentModel;
using System.Windows.Ink;
using System.Windows.Media.Effects;
using System.Windows.Forms;
using System.Windows.Threading;
using Microsoft.Surface.Presentation.Controls;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using System.Dynamic;
using InformationEntityViewControl = DaldaLor.ContextPlatform.Universe.Controls.InformationEntityViewControl;
using ContextProcessor = DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessor;
using InformationEntity = DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity;
using StorageRectangle = DaldaLor.ContextPlatform.ContextProcessorService.StorageRectangle;
using StoragePoint = DaldaLor.ContextPlatform.ContextProcessorService.StoragePoint;
using ScatterViewItem = Microsoft.Surface.Presentation.Controls.ScatterViewItem;
using MetaballVisual = DaldaLor.ContextPlatform.Universe.Visualizations.MetaballVisual;
using SurfaceWindow = Microsoft.Surface.Presentation.Controls.SurfaceWindow;
using SurfaceButton = Microsoft.Surface.Presentation.Controls.SurfaceButton;
using SurfaceListBox = Microsoft.Surface.Presentation.Controls.SurfaceListBox;
using SurfaceListBoxItem = Microsoft.Surface.Presentation.Controls.SurfaceListBoxItem;
using SurfaceSlider = Microsoft.Surface.Presentation.Controls.SurfaceSlider;
using SurfaceTextBox = Microsoft.Surface.Presentation.Controls.SurfaceTextBox;
using Point = System.Windows.Point;
using Brushes = System.Windows.Media.Brushes;
using Size = System.Windows.Size;
using Binding = System.Windows.Data.Binding;
using Color = System.Windows.Media.Color;
using Brush = System.Windows.Media.Brush;
using Matrix = System.Windows.Media.Matrix;
using Cursor = System.Windows.Input.Cursor;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using MouseWheelEventArgs = System.Windows.Input.MouseWheelEventArgs;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using SurfaceDragDrop = Microsoft.Surface.Presentation.SurfaceDragDrop;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Application = System.Windows.Application;
using UIElement = System.Windows.UIElement;
using ContextProcessorService = DaldaLor.ContextPlatform.ContextProcessorService;
using TimelineLibrary;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Rectangle = System.Drawing.Rectangle;

namespace DaldaLor.ContextPlatform.Universe
{
    public partial class ShellWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds an axis-aligned rectangle from a top-left offset and a size, with A top-left, B
        /// top-right, C bottom-left and D bottom-right, where Y grows downward. For example, offset
        /// (10,20) with width 100 and height 50 gives A(10,20), B(110,20), C(10,70) and D(110,70),
        /// passed to Setup in that order.
        /// </summary>
        private StorageRectangle GetTranslatedStorageRectangle(System.Windows.Point offset, double width, double height)
        {
            StorageRectangle result = new StorageRectangle();

            StoragePoint pointA = new StoragePoint();
            StoragePoint pointB = new StoragePoint();
            StoragePoint pointC = new StoragePoint();
            StoragePoint pointD = new StoragePoint();

            pointA.X = offset.X;
            pointA.Y = offset.Y;

            pointB.X = pointA.X + width;
            pointB.Y = pointA.Y;

            pointC.X = pointA.X;
            pointC.Y = pointA.Y + height;

            pointD.X = pointB.X;
            pointD.Y = pointC.Y;

            result.Setup(pointA.ToPoint(), pointB.ToPoint(), pointC.ToPoint(), pointD.ToPoint());

            return result;
        }

        /// <summary>
        /// The rectangle's top-left corner is the canvas point under the space's origin. Its size
        /// is the screen area, less the sidebar, converted to canvas units by dividing by the zoom.
        /// For example, a 1920x1080 screen with a 200-high sidebar at zoom 2 gives a 960 x 440
        /// rectangle.
        /// </summary>
        private StorageRectangle GetTranslatedStorageRectangleForViewportFromXYOffset(System.Windows.Point offset)
        {
            //get clip region of space in canvas: the canvas point at the space's top left corner (offset is where the canvas' origin lies in the space)
            System.Windows.Point bannerOffsetInCanvas = this.space.TranslatePoint(new System.Windows.Point(0, 0), this.spaceCanvas);

            // The bounds of the screen that holds this window are taken as the full area the space
            // can show.
            var screen = ScreenHelper.GetScreen(this);
            double screenWidth = (double)screen.Bounds.Width;
            double screenHeight = (double)screen.Bounds.Height;

            // The contextual sidebar's height is subtracted so the rectangle covers only the
            // height left for the space.
            screenHeight -= ContextualSidebarSurfaceArea.Height;

            // Dividing by the zoom turns screen pixels into canvas units, so at zoom 0.5 the
            // viewport spans twice the screen's width of canvas.
            double viewportWidth = screenWidth / ZoomLevel;
            double viewportHeight = screenHeight / ZoomLevel;

            StorageRectangle result = new StorageRectangle();
            System.Windows.Point pointA;
            System.Windows.Point pointB;
            System.Windows.Point pointC;
            System.Windows.Point pointD;

            pointA = new System.Windows.Point(bannerOffsetInCanvas.X, bannerOffsetInCanvas.Y);
            pointB = new System.Windows.Point(pointA.X + viewportWidth, pointA.Y);
            pointC = new System.Windows.Point(pointA.X, pointA.Y + viewportHeight);
            pointD = new System.Windows.Point(pointB.X, pointC.Y);

            result.Setup(pointA, pointB, pointC, pointD);
            // The zoom travels with the rectangle, so later queries and saved views know the scale
            // it was taken at.
            result.ZoomLevel = this.ZoomLevel;

            return result;
        }

        /// <summary>
        /// Saves the current view as not pinned by the user.
        /// </summary>
        private void SaveCurrentWorkspaceViewport()
        {
            SaveCurrentWorkspaceViewport(false);
        }
        /// <summary>
        /// Captures the thumbnail first, then reads the canvas translation and builds the viewport.
        /// The view is recorded only if the viewport is valid, a thumbnail was produced and the
        /// processor stored it. Any failing step silently skips everything after it, so nothing
        /// partial reaches the navigation service.
        /// </summary>
        private void SaveCurrentWorkspaceViewport(bool userPinned)
        {
            byte[] currentViewportImageDataBuffer = new byte[0];
            bool renderTargetResult = GetCurrentImageOfStorageRectangle(out currentViewportImageDataBuffer);

            //matrix transform
            Matrix matrix = this.spaceCanvas.RenderTransform.Value;
            // The translation part of the canvas's render transform becomes this.position, which
            // UpdateCurrentWorkspaceViewport reads right after calling this method.
            this.position = new System.Windows.Point(matrix.OffsetX, this.spaceCanvas.RenderTransform.Value.OffsetY);
            var viewPort = GetCurrentStorageRectangleOfViewport(this.position);

            if (viewPort.IsValid())
            {
                String thumbnailPath = String.Empty;

                if (renderTargetResult)
                {
                    // RememberThumbnail files the image under a fresh Guid and fills thumbnailPath
                    // by reference. The view is remembered only when this returns true, so it
                    // always carries the path from this call.
                    if (m_contextProcessor.RememberThumbnail(Guid.NewGuid(), currentViewportImageDataBuffer, ref thumbnailPath))
                    {
                        m_contextProcessor.RememberLatestView(viewPort, string.Empty, thumbnailPath, userPinned, this.ZoomLevel, this.position.X, this.position.Y);

                        ContextProcessorService.WorkspaceViewItem currentView = new ContextProcessorService.WorkspaceViewItem();
                        // The latest view is read back from the processor rather than built
                        // locally, so navigation shows exactly what was stored.
                        bool getLatestViewResult = m_contextProcessor.GetLatestView(ref currentView);
                        if (getLatestViewResult)
                        {
                            this.UpdateCurrentViewInNavigationService(currentView);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The save must come first because it refreshes this.position, which the viewport, the
        /// minimap update and the entity load below all depend on.
        /// </summary>
        private async void UpdateCurrentWorkspaceViewport(bool saveNewViewportPosition)
        {
            SaveCurrentWorkspaceViewport();

            //load the entities within the new viewport
            var viewport = GetCurrentStorageRectangleOfViewport(this.position);
            this.UpdateCurrentViewportMinimapItem(this.position);
            this.RememberOldViewport();
            LoadEntitiesWithinViewport(viewport, false);
        }

        /// <summary>
        /// The newest load always wins: every earlier task whose token is not yet cancelled is
        /// cancelled before a new task starts. Passing the token to StartNew means a task cancelled
        /// before it begins never runs, and a running one stops at its next
        /// ThrowIfCancellationRequested.
        /// </summary>
        private void LoadEntitiesWithinViewport(StorageRectangle viewport, bool useLatestViewport)
        {
            // A fresh Guid identifies this rendering task alongside its own cancellation source.
            Guid tempheadid = Guid.NewGuid();

            var cancelTokenSource = new CancellationTokenSource();

            RenderingTask renderinightask = new RenderingTask(tempheadid, cancelTokenSource);

            if (this.m_renderingTasks.Count > 0)
            {
                foreach (var item in m_renderingTasks)
                {
                    if (!item.CancellationTokenSource.IsCancellationRequested)
                    {
                        item.CancellationTokenSource.Cancel();
                    }
                }
            }

            m_renderingTasksFactory.StartNew(() =>
            {
                RenderEntitiesWithinViewport(viewport, renderinightask);

            }, renderinightask.CancellationTokenSource.Token);

            // The task is recorded after it starts, so the next call's loop will cancel it too.
            this.m_renderingTasks.Add(renderinightask);
        }

        /// <summary>
        /// Runs on a worker thread and asks the processor for entities and their positions in the
        /// viewport. It snapshots the canvas controls, then makes three passes: update or keep
        /// matching controls, add controls for new entities, and remove controls no longer
        /// returned. Token checks between steps let a newer load end this one with an
        /// OperationCanceledException.
        /// </summary>
        private void RenderEntitiesWithinViewport(StorageRectangle newViewport, RenderingTask renderingTask)
        {
            this.m_LoadEntitiesWithinTemporaryViewCallsCount++;

            Dictionary<ContextProcessorService.InformationEntity, ContextProcessorService.MinimapItem> results =
                    new Dictionary<ContextProcessorService.InformationEntity, ContextProcessorService.MinimapItem>();

            // Defaults to the current time. When the fish-eye timeline item is selected, the
            // timeline's date is used instead as the cutoff passed to the processor query.
            DateTime dateToFilterOn = DateTime.Now;

            var ct = renderingTask.CancellationTokenSource.Token;
            ct.ThrowIfCancellationRequested();

            double zoomLevel = 1;
            // Invoke blocks until the UI thread has run the delegate, so dateToFilterOn and
            // zoomLevel are set before they are used below.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                if (timelineViewFishEyeItem.IsSelected)
                {
                    dateToFilterOn = timeline.CurrentDateTime;
                }
                zoomLevel = ZoomLevel;
            }));

            // The zoom is read from the UI rather than from the caller, so the query uses the zoom
            // at the moment it runs.
            newViewport.ZoomLevel = zoomLevel;

            results = m_contextProcessor.GetEntitiesWithinTemporaryViewportBeforeDate(newViewport, dateToFilterOn);

            // This is recorded as soon as the query returns, even if the task is cancelled in a
            // later pass.
            m_oldViewport = newViewport;

            List<InformationEntityViewControl> listOfEntities = new List<InformationEntityViewControl>();

            // The controls are captured once on the UI thread, and all three passes compare
            // against this snapshot rather than the live children. Controls added during this run
            // are therefore never treated as stale.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
            {
                ct.ThrowIfCancellationRequested();

                listOfEntities = spaceCanvas.Children.OfType<InformationEntityViewControl>().ToList();
            }));

            List<Guid> elementsToRemove = new List<Guid>();

            //look for elements to remove
            foreach (InformationEntityViewControl control in listOfEntities)
            {
                var token = renderingTask.CancellationTokenSource.Token;
                token.ThrowIfCancellationRequested();

                var viewId = control.InformationEntityId;

                // Matching is by InformationEntityId, with a linear scan of the results for each
                // control.
                var tempViews = results.Where(i => i.Key.InformationEntityId == viewId).ToList();

                //if we have the key but not equal to the viewId, we need to remove it
                if (tempViews.Count == 0)
                {
                    //we have to remove this views because the views have been taken out of the viewport
                    elementsToRemove.Add(viewId);
                }
                else //update the position
                {
                    // A priority slider value of 1 shows only controls with a star sticker, and 0
                    // shows all of them. Any other value leaves the Visible set at the top of this
                    // delegate. For example, with the slider at 1, a control without a star
                    // becomes Collapsed.
                    this.Dispatcher.Invoke(new System.Action(() =>
                    {
                    control.Visibility = Visibility.Visible;
                    control.ZoomLevel = ZoomLevel;

                    if (this.prioritySlider.Value == 1)
                    {
                        if (!control.StarStickerEnabled)
                        {
                            control.Visibility = Visibility.Collapsed;
                        }
                    }
                    else if (this.prioritySlider.Value == 0)
                    {
                        control.Visibility = Visibility.Visible;
                    }
                    }));

                    // The control moves to the position of the first matching result.
                    this.ChangeCurrentInformationEntityViewPosition(control, tempViews.First().Value, dateToFilterOn);
                }
            }

            //now insert the new element views
            foreach (var entity in results)
            {
                var token = renderingTask.CancellationTokenSource.Token;
                token.ThrowIfCancellationRequested();

                // An entity gets a new control only when no control in the snapshot has its id.
                var controlStatus = (from p in listOfEntities
                                     where p.InformationEntityId == entity.Key.InformationEntityId
                                     select p).ToList();

                if (controlStatus.Count == 0)
                {
                    this.RenderInformationEntity(entity.Key, entity.Value, dateToFilterOn);
                }
            }

            //Process Deletions
            foreach (Guid id in elementsToRemove)
            {
                // Removals run last, after positions and additions have been handled.
                renderingTask.CancellationTokenSource.Token.ThrowIfCancellationRequested();
                this.RemoveEntityViewFromCurrentViewport(listOfEntities, id);
            }
        }

        /// <summary>
        /// Resets the control's scale (M11, M22) and translation to identity, then translates it to
        /// the minimap offset, leaving M12 and M21 as they were. For example, M11=M22=2 with offset
        /// (5,5) and an item offset of (100,40) becomes M11=M22=1 with offset (100,40). The cast
        /// requires the control's RenderTransform to be a MatrixTransform.
        /// </summary>
        private void ChangeCurrentInformationEntityViewPosition(InformationEntityViewControl view, ContextProcessorService.MinimapItem position, DateTime beforeDate)
        {
            StorageRectangle result = new StorageRectangle();

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
            {
                System.Windows.Point point = new System.Windows.Point(position.OffsetX, position.OffsetY);

                InformationEntityViewControl controlVisual = view;

                MatrixTransform transform = (MatrixTransform)(((UIElement)controlVisual).RenderTransform);
                var matrix = transform.Matrix;

                matrix.OffsetX = 0;
                matrix.OffsetY = 0;
                matrix.M11 = 1;
                matrix.M22 = 1;

                matrix.Translate(point.X, point.Y);

                // A new frozen transform is assigned instead of editing the existing one, so the
                // old transform object is never changed.
                MatrixTransform matrixTransform = (MatrixTransform)new MatrixTransform(matrix).GetAsFrozen();

                ((UIElement)controlVisual).RenderTransform = matrixTransform;
            }));
        }

        /// <summary>
        /// Finds the control by id in the caller's snapshot and removes it from the canvas on the
        /// UI thread. If the topographic clusters setting is on, it first detaches the control from
        /// the metaballs, pairing with the attach in RenderInformationEntity. Invoke is
        /// synchronous, so result is already set when the method returns true; it returns false
        /// when no control matched.
        /// </summary>
        private Boolean RemoveEntityViewFromCurrentViewport(List<InformationEntityViewControl> listOfEntities, Guid entityId)
        {
            Boolean result = false;

            var controlStatus = (from p in listOfEntities
                                 where p.InformationEntityId == entityId
                                 select p).ToList();

            if (controlStatus.Count > 0)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                new System.Action(() =>
                {
                    //do the same thing with the topographic clusters effect
                    if (Properties.Settings.Default.UseTopographicClustersEffect)
                    {
                        m_metaballs.DetachEllipse(controlStatus.First());
                    }

                    spaceCanvas.Children.Remove(controlStatus.First());

                    result = true;
                }));
            }

            return result;
        }

        /// <summary>
        /// Loads a saved view by using its stored rectangle with the zoom it was saved at.
        /// </summary>
        private void LoadEntitiesWithinViewport(ContextProcessorService.WorkspaceViewItem viewport)
        {
            StorageRectangle viewPort = viewport.WKT;
            viewPort.ZoomLevel = viewport.ZoomFactor;

            LoadEntitiesWithinViewport(viewPort, false);
        }

        /// <summary>
        /// Renders without treating the entity as a search result.
        /// </summary>
        private void RenderInformationEntity(InformationEntity entity, ContextProcessorService.MinimapItem position, DateTime beforeDate)
        {
            RenderInformationEntity(entity, position, false, beforeDate);
        }

        /// <summary>
        /// All work runs on the UI thread at Background priority. The control is created and placed
        /// on the canvas, then highlighted, with search results taking precedence over selection.
        /// Its visibility is set first by the priority slider and then by the timeline.
        /// </summary>
        private void RenderInformationEntity(ContextProcessorService.InformationEntity entity, ContextProcessorService.MinimapItem position, bool highlightAsSearchResult, DateTime beforeDate)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
            {
                InformationEntity renderingEntity = entity;
                InformationEntityViewControl controlVisual = new InformationEntityViewControl();

                // AddInformationEntityToCanvas2D supplies the control through the out parameter,
                // replacing the one created just above.
                AddInformationEntityToCanvas2D(renderingEntity, position.OffsetX, position.OffsetY, out controlVisual);

                var isInSearchResults = this.m_searchResults.Where(s => s.InformationEntityId == entity.InformationEntityId).ToList();

                if (isInSearchResults.Count > 0)
                {
                    this.HighlightInformationEntityView(entity.InformationEntityId, HighlightTypes.SearchResults);
                }
                else if (this.m_selectedItems.Where(i => i == entity.InformationEntityId).ToList().Count > 0)
                {
                    this.HighlightInformationEntityView(entity.InformationEntityId, HighlightTypes.SelectionResults);
                }

                InformationEntityViewControl view = controlVisual;

                if (this.prioritySlider.Value == 1)
                {
                    //check to see if there is no sticker here
                    if (!view.StarStickerEnabled)
                    {
                        ((UIElement)view).Visibility = Visibility.Collapsed;
                    }
                }
                else if (this.prioritySlider.Value == 0)
                {
                    ((UIElement)view).Visibility = Visibility.Visible;
                }

                // Entities created after the timeline's current date are Hidden. Earlier ones are
                // shown unless the priority filter collapsed them. For example, with the slider at
                // 1 and no star, the control stays Collapsed even when its date is earlier.
                if (renderingEntity.DateCreated <= this.timeline.CurrentDateTime)
                {
                    // the priority filter's collapsed views stay collapsed
                    if (this.prioritySlider.Value != 1 || view.StarStickerEnabled)
                        ((UIElement)view).Visibility = Visibility.Visible;
                }
                else
                {
                    ((UIElement)view).Visibility = Visibility.Hidden;
                }

                //do that after drawing
                if (Properties.Settings.Default.UseTopographicClustersEffect)
                {
                    //this will call UpdateLayout sync
                    ((UIElement)view).UpdateLayout();
                    // The same setting controls detaching in RemoveEntityViewFromCurrentViewport,
                    // so every attached control is detached when removed.
                    m_metaballs.AttachEllipse(view);
                }

                // The metaballs layer is made visible once any entity has been rendered.
                if (this.Metaballs.Visibility == Visibility.Hidden)
                {
                    this.Metaballs.Visibility = Visibility.Visible;
                }
            }));
        }

        /// <summary>
        /// Builds the viewport from the current canvas and screen state through
        /// GetTranslatedStorageRectangleForViewportFromXYOffset.
        /// </summary>
        private StorageRectangle GetCurrentStorageRectangleOfViewport(Point offset)
        {
            var viewport = GetTranslatedStorageRectangleForViewportFromXYOffset(offset);

            return viewport;
        }

        /// <summary>
        /// Draws the space through a VisualBrush into a bitmap ThumbnailWidth pixels wide, keeping
        /// the aspect ratio, and encodes it as PNG on the UI thread. For example, a 1600x900 space
        /// with ThumbnailWidth 320 gives a scale of 0.2 and a 320x180 image. A space with no size
        /// yields an empty array and false.
        /// </summary>
        private Boolean GetCurrentImageOfStorageRectangle(out byte[] thumbnailFileBinaryData)
        {
            Boolean result = false;
            thumbnailFileBinaryData = new byte[0];
            byte[] binaryData = new byte[0];

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                //render what the space shows, ThumbnailWidth pixels wide, as a PNG
                if (this.space.ActualWidth > 0 && this.space.ActualHeight > 0)
                {
                    double scale = ThumbnailWidth / this.space.ActualWidth;
                    var visual = new DrawingVisual();
                    using (var context = visual.RenderOpen())
                    {
                        // The VisualBrush paints the space as it is currently rendered, children
                        // included, scaled into the thumbnail rectangle.
                        context.DrawRectangle(new VisualBrush(this.space), null, new Rect(0, 0, ThumbnailWidth, this.space.ActualHeight * scale));
                    }
                    // At 96 DPI one bitmap pixel equals one device-independent unit. Math.Max
                    // keeps the height at least one pixel for a very short space.
                    var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(ThumbnailWidth, Math.Max(1, (int)(this.space.ActualHeight * scale)), 96, 96, PixelFormats.Pbgra32);
                    bitmap.Render(visual);
                    var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                    encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmap));
                    using (var stream = new System.IO.MemoryStream())
                    {
                        encoder.Save(stream);
                        binaryData = stream.ToArray();
                    }
                }
                // Success means only that some PNG bytes were produced.
                result = binaryData.Length == 0 ? false : true;
            }));

            thumbnailFileBinaryData = binaryData;

            return result;
        }

        private void m_UIupdateTimer_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Applies the search or selection effect to the first control with the given id. Any other
        /// highlight type, or no matching control, leaves everything unchanged.
        /// </summary>
        private void HighlightInformationEntityView(Guid informationEntityId, HighlightTypes highlightType)
        {
            var entities = spaceCanvas.Children.OfType<InformationEntityViewControl>().Where(i => i.InformationEntityId == informationEntityId).ToList();

            if (entities.Count > 0)
            {
                var first = entities.First();

                switch (highlightType)
                {
                    case HighlightTypes.SearchResults:
                        first.Effect = m_searchResultsHighlightEffect;
                        break;
                    case HighlightTypes.SelectionResults:
                        first.Effect = m_selectionHighlightEffect;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Always applies the search-results effect to the first matching control.
        /// </summary>
        private void HighlightInformationEntityView(Guid informationEntityId)
        {
            List<InformationEntityViewControl> entities = this.spaceCanvas.Children.OfType<InformationEntityViewControl>().Where(i => i.InformationEntityId == informationEntityId).ToList();

            if (entities.Count > 0)
            {
                InformationEntityViewControl first = entities.First();
                first.Effect = m_searchResultsHighlightEffect;
            }
        }

        /// <summary>
        /// A null view is ignored.
        /// </summary>
        private void HighlightInformationEntityView(InformationEntityViewControl view)
        {
            if (view != null)
            {
                view.Effect = m_searchResultsHighlightEffect;
            }
        }

        /// <summary>
        /// Clears the effect on every entity control, removing both search and selection
        /// highlights.
        /// </summary>
        private void UnhighlightAllInformationEntities()
        {
            List<InformationEntityViewControl> entities = this.spaceCanvas.Children.OfType<InformationEntityViewControl>().ToList();

            foreach (var view in entities)
            {
                view.Effect = null;
            }
        }

        /// <summary>
        /// Only the first control with the id is cleared.
        /// </summary>
        private void UnhighlightInformationEntityView(Guid informationEntityId)
        {
            var entities = this.spaceCanvas.Children.OfType<InformationEntityViewControl>().Where(i => i.InformationEntityId == informationEntityId).ToList();

            if (entities.Count > 0)
            {
                var first = entities.First();
                first.Effect = null;
            }
        }

        /// <summary>
        /// Adds a task to the information space at the given point.
        /// </summary>
        /// <param name="point">Point where the task is placed.</param>
        private void AddTaskItem(Point point)
        {
            // A default task: "New Task", with the signed-in display name as both author and
            // assignee, empty details and a status of false.
            this.AddTaskItem(point, "New Task", this.labelUserDisplayName.Text, this.labelUserDisplayName.Text, String.Empty, false);
        }

        /// <summary>
        /// Reads the timeline date, builds the task through the processor and publishes it. The
        /// canvas is touched only after a successful publish: the control is placed at the point
        /// and its position saved. On failure the returned control is the blank one created at the
        /// start and was never added to the canvas.
        /// </summary>
        private InformationEntityViewControl AddTaskItem(Point point, String taskDisplayName, String taskAuthor, String taskAssignee, String taskDetails, Boolean taskStatus)
        {
            InformationEntityViewControl control = new InformationEntityViewControl();

            // Replaced by the timeline's date, so the task is built and published at the timeline
            // position rather than the clock time.
            DateTime currentDateTime = DateTime.Now;

            //we have to call with dispatcher due to contextual error
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                //get the current value of the timeline 
                currentDateTime = this.timeline.CurrentDateTime;
            }));

            //Try adding the task to the server, if added successfully, add to the UI
            StoragePoint p = new ContextProcessorService.StoragePoint();
            p.X = point.X;
            p.Y = point.Y;

            InformationEntity entity = new InformationEntity();
            entity = m_contextProcessor.ConstructTask(taskDisplayName, taskDetails, taskAuthor, taskAssignee, false, currentDateTime);

            Guid annotationId = Guid.Empty;

            // The canvas is changed only when Publish returns true, so a failed publish leaves no
            // view behind.
            bool publishResult = m_contextProcessor.Publish(entity, currentDateTime, ref annotationId);

            if (publishResult == true)
            {
                //we can add the new entity to the information space            
                this.AddInformationEntityToCanvas2D(entity, point.X, point.Y, out control);

                //storage point
                this.SaveCurrentInformationViewPosition(control);

                //save current information entity placement
                List<Guid> informationEntityIds = new List<Guid>();
                informationEntityIds.Add(control.InformationEntity.InformationEntityId);
                this.useRendering = true;
            }

            return control;
        }

        /// <summary>
        /// Same publish-then-display flow as AddTaskItem, using the default name "New Topic". The
        /// timeline date goes only to Publish, because ConstructTopic takes only the name.
        /// </summary>
        private void AddTopicItem(Point point)
        {
            DateTime currentDateTime = DateTime.Now;

            //we have to call with dispatcher due to contextual error
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                //get the current value of the timeline
                currentDateTime = this.timeline.CurrentDateTime;
            }));

            //Try adding the topic to the server, if added successfully, add to the UI   
            StoragePoint p = new ContextProcessorService.StoragePoint();
            p.X = point.X;
            p.Y = point.Y;

            InformationEntity theNewEntity = new InformationEntity();
            theNewEntity = m_contextProcessor.ConstructTopic("New Topic");

            Guid annotationId = Guid.Empty;

            bool publishResult = m_contextProcessor.Publish(theNewEntity, currentDateTime, ref annotationId);

            if (publishResult == true)
            {
                //we can add the new entity to the information space
                InformationEntityViewControl control = new InformationEntityViewControl();
                // The control comes back through the out parameter, already placed at the point,
                // and its position is then saved.
                this.AddInformationEntityToCanvas2D(theNewEntity, point.X, point.Y, out control);

                //this is a local workspace operation, so it remains
                this.SaveCurrentInformationViewPosition(control);

                //save current information entity placement
                List<Guid> informationEntityIds = new List<Guid>();
                informationEntityIds.Add(control.InformationEntity.InformationEntityId);
                this.useRendering = true;
            }
        }
    }
}
