/*
 * Places, moves, saves and removes the views of information entities on spaceCanvas of the shell
 * window, keeping their positions in m_contextProcessor. Adding a web page publishes its entity
 * and view at once, then starts an analysis through m_wpap. The analysis result comes back in a
 * completion event matched to a pending WebPageAnalysisOperation by token, and a
 * WebPagePartialViewControl is placed at the point the user chose. The entity views' forget,
 * related-entities and comment events lead to ForgetEntity or to the context panel. A view's
 * position lives in its RenderTransform matrix, and that matrix is what is saved with a time
 * stamp: now, or the timeline's date in the TotalRecall view. Metaballs are kept in step when
 * UseTopographicClustersEffect is set.
 */
using Microsoft.Surface;
using Microsoft.Surface.Presentation.Input;
using Microsoft.Win32;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.ContextProcessorService.FileLocators;
using DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders;
using DaldaLor.ContextPlatform.Ontology;
using DaldaLor.ContextPlatform.Universe.Controls;
using DaldaLor.ContextPlatform.Universe.Visualizations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Ink;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml.Linq;
using System.IO;
using System.Windows.Media.Effects;
using TimelineLibrary;


namespace DaldaLor.ContextPlatform.Universe
{
    /// <summary>
    /// Represents a 'window' in a surface shell.
    /// </summary>
    /// <remarks>
    /// A final shell should probably provide an alternate style for this so that it fills the entire screen
    /// </remarks>
    public partial class ShellWindow : Window, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Shows the add-web-page dialog modally. If the user confirms with an absolute URL, it
        /// publishes a web page entity with the timeline's date, places and saves its view at
        /// point, and starts the asynchronous metadata request. A relative or malformed URL ends
        /// the method without any message.
        /// </summary>
        private void StartAddWebPageItem(Point point)
        {
            AddWebPageDialog addWebPage = new AddWebPageDialog();
            addWebPage.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            if (addWebPage.ShowDialog().Value)
            {
                DateTime currentDateTime = DateTime.Now;
                // Invoke runs synchronously, so when it returns currentDateTime holds the
                // timeline's date rather than the DateTime.Now it started with.
                this.Dispatcher.Invoke((Action)(() => { currentDateTime = timeline.CurrentDateTime; }));

                Uri convertedUri;
                if (Uri.TryCreate(addWebPage.WebPageUrl, UriKind.Absolute, out convertedUri))
                {
                    InformationEntity informationEntity = m_contextProcessor.ConstructWebPage(convertedUri, currentDateTime);

                    Guid entityId = Guid.Empty;
                    // Publish fills entityId by ref. A view is added and the analysis started only
                    // when publishing succeeds, and that id is what the completion handler links
                    // the snapshots to.
                    if (m_contextProcessor.Publish(informationEntity, currentDateTime, ref entityId))
                    {
                        InformationEntityViewControl control = new InformationEntityViewControl();
                        StoragePoint storagePoint = new StoragePoint();
                        storagePoint.X = point.X;
                        storagePoint.Y = point.Y;
                        AddInformationEntityToCanvas2D(informationEntity, point.X, point.Y, out control);
                        this.SaveCurrentInformationViewPosition(control);
                        List<Guid> listOfEntities = new List<Guid>();
                        listOfEntities.Add(control.InformationEntity.InformationEntityId);
                        useRendering = true;
                        int width = Convert.ToInt32(SystemParameters.FullPrimaryScreenWidth);
                        int height = Convert.ToInt32(SystemParameters.FullPrimaryScreenHeight);
                        // Keeps the primary screen's aspect ratio at ThumbnailWidth. With a
                        // 1920x1080 screen and a ThumbnailWidth of 256, 1080 / 1920 * 256 = 144.
                        // The cast to double comes first so that 1080 / 1920 does not become
                        // integer 0.
                        int thumbnailHeight = (int)((double)height / width * ThumbnailWidth);
                        WebPageMetadata metadata = new WebPageMetadata();

                        // A fresh token names this request. The operation stores the drop point
                        // and entity id under it, and GetMetadata passes the same token on so that
                        // the result can be matched back to them.
                        var operationId = Guid.NewGuid();
                        var completeOperation = new WebPageAnalysisOperation(operationId, point, addWebPage.WebPageUrl, entityId);
                        m_webPageAnalysisOperations.Add(completeOperation);
                        m_wpap.GetMetadata(addWebPage.WebPageUrl,width,height,ThumbnailWidth, thumbnailHeight, operationId);
                    }
                }

            }
        }

        /// <summary>
        /// Finds the pending operation whose token equals e.Token and ignores results with no
        /// match. It then does the publishing on a thread-pool task and queues the view creation
        /// back onto the dispatcher.
        /// </summary>
        void m_wpap_GetMetadataCompleted(object sender, GetWebPageMetadataCompletedEventArgs e)
        {
            var completedOperations = m_webPageAnalysisOperations.Where(c=>c.OperationId == e.Token).ToList();


            if (completedOperations.Count > 0)
            {
                var operation = completedOperations.First();
                var entityId = operation.EntityId;

                // The operation is removed before the background work begins, so a second
                // completion with the same token finds nothing and is ignored.
                m_webPageAnalysisOperations.Remove(operation);

                //Run this on the background thread
                Task.Run(() =>
                    {
                        // The entity and its associated entities stay collapsed while the
                        // snapshots below are published, and become visible again after the
                        // thumbnail step.
                        m_contextProcessor.SetVisibilityOfEntityAndAssociatedEntities(entityId, Visibility.Collapsed);

                        Guid workspaceId = Guid.NewGuid();
                        // A fixed target width of 1024 is passed for each workspace snapshot,
                        // together with the image's own pixel width and height.
                        int width = 1024;

                        foreach (var workspaceThumbnail in e.Result.WorkspaceThumbnailFilenames)
                        {
                            // Each thumbnail file is loaded only to read its pixel size and is
                            // disposed at the end of the iteration.
                            System.Drawing.Image imgSrc = System.Drawing.Bitmap.FromFile(workspaceThumbnail);

                            Guid thumbnailId;
                            // All snapshots of one result share workspaceId, which the new view
                            // later carries in its Tag.
                            var wps = m_contextProcessor.BuildWebPageSnapshotEntity(workspaceId, workspaceThumbnail, imgSrc.Width, imgSrc.Height, width, DateTime.Now, out thumbnailId);
                            m_contextProcessor.Publish(wps);

                            // Each snapshot gets a DerivedFromRelation back to the web page
                            // entity.
                            DerivedFromRelation thumbRel = new DerivedFromRelation(thumbnailId, entityId, DateTime.Now);
                            m_contextProcessor.Publish(thumbRel);

                            imgSrc.Dispose();
                        }

                        // The fetched thumbnail is committed to local storage under the page title
                        // plus ".jpg", and the returned locator string becomes the snapshot's
                        // source.
                        var thumbnailImage = FileHelper.GetThumbnailFromStream(e.Result.ThumbnailFetched);
                        var thumbnailFilename = e.Result.Title + ".jpg";
                        var thumbnailSrc = m_contextProcessor.FileLocator.Commit(thumbnailImage, thumbnailFilename, LocatorDestination.Local).ToString();

                        // Any exception while building or publishing the thumbnail entities is
                        // swallowed, so the view below is still created.
                        try
                        {
                            var thumbMetadata = m_contextProcessor.BuildImageLocationEntityFromFilename(thumbnailFilename, DateTime.Now);
                            m_contextProcessor.Publish(thumbMetadata);

                            Guid thumbnailId;
                            var wps = m_contextProcessor.BuildWebPageSnapshotEntity(workspaceId, thumbnailSrc, thumbnailImage.Width, thumbnailImage.Height, thumbnailImage.Width, DateTime.Now, out thumbnailId);

                            m_contextProcessor.Publish(wps);

                            DerivedFromRelation thumbRel = new DerivedFromRelation(thumbMetadata.InformationEntityId, entityId, DateTime.Now);
                            m_contextProcessor.Publish(thumbRel);
                            // On success the view is bound to the thumbnail's filename id. If
                            // anything above threw, it keeps the web page entity's id. The
                            // visibility reset below uses operation.EntityId, not this variable.
                            entityId = thumbMetadata.FilenameId;
                        }
                        catch { };

                        m_contextProcessor.SetVisibilityOfEntityAndAssociatedEntities(operation.EntityId, Visibility.Visible);

                        // The view must be created on the dispatcher thread. BeginInvoke queues
                        // it, and the background task does not wait for it.
                        var dispatchedOperation = this.Dispatcher.BeginInvoke((Action)(() =>
                            {

                                // The view copies the window's current zoom and canvas scale so it
                                // matches the views already on the canvas.
                                var infoPacket = new WebPagePartialViewControl(e.Result);
                                infoPacket.InformationEntityId = entityId;
                                infoPacket.ZoomLevel = this.ZoomLevel;
                                infoPacket.SpaceCanvasScaleX = this.SpaceCanvasScaleX;
                                infoPacket.SpaceCanvasScaleY = this.SpaceCanvasScaleY;

                                this.spaceCanvas.Children.Add(infoPacket);
                                // The Tag holds the workspace id shared by the snapshots published
                                // above.
                                infoPacket.Tag = workspaceId;
                                infoPacket.ForgetCalled += new InformationEntityViewControl.ForgetEventHandler(informationEntityViewControl_ForgetCalled);
                                infoPacket.RelatedEntitiesViewRequested += new InformationEntityViewControl.RelatedEntitiesViewRequestedEventHandler(informationEntityViewControl_RelatedEntitiesViewRequested);
                                infoPacket.OpenWorkspaceCalled += infoPacket_OpenWorkspaceCalled;
                                // Unlike entity views, this view is placed through Canvas.Left and
                                // Canvas.Top, at the point stored when the request was made.
                                double newLeft = operation.Point.X;
                                double newTop = operation.Point.Y;
                                
                                Canvas.SetLeft(infoPacket, newLeft);
                                Canvas.SetTop(infoPacket, newTop);
                            }));
                    });
            }                        
        }

        /// <summary>
        /// Adds the information entity to canvas2 d.
        /// </summary>
        /// <param name="InformationEntity">The information entity.</param>
        /// <param name="canvas2DLeft">The canvas2 d left.</param>
        /// <param name="canvas2DTop">The canvas2 d top.</param>
        private bool AddInformationEntityToCanvas2D(InformationEntity InformationEntity, double canvas2DLeft, double canvas2DTop, out InformationEntityViewControl informationEntityViewControl)
        {

            // Returns true only when no view with this entity's id is already on spaceCanvas. The
            // out control is always a new instance, and when false is returned it is not on the
            // canvas and has no handlers.
            bool isAdded = false;
            informationEntityViewControl = new InformationEntityViewControl();
            System.Diagnostics.Debug.WriteLine("AddInformationEntityToCanvas2D(..) called for " + InformationEntity.DisplayName.TrimEnd(' '));

            if (InformationEntity != null)
            {
                // This duplicate check works on a snapshot of the current children and allows at
                // most one view per entity id.
                List<InformationEntityViewControl> listOfTags = spaceCanvas.Children.OfType<InformationEntityViewControl>().ToList();
                var onScreenItemsFromThisPublisher = (from i in listOfTags where i.InformationEntityId == InformationEntity.InformationEntityId select i).ToList();

                if (onScreenItemsFromThisPublisher.Count == 0)
                {
                    // The view is filled from the entity, with top passed before left.
                    informationEntityViewControl.SyncUpViewWithInformationEntity(InformationEntity, m_contextProcessor, ZoomLevel, canvas2DTop, canvas2DLeft);             

                    informationEntityViewControl.TouchDown += new EventHandler<TouchEventArgs>(informationEntityViewControl_TouchDown);
                    //the view is the source of its own manipulations (Window_ManipulationDelta moves it)
                    informationEntityViewControl.IsManipulationEnabled = true;

                    //Get The Latest Position
                    DateTime currentDateOfView = DateTime.Now;

                    // In the TotalRecall view the saved size is looked up as of the timeline's
                    // date; in other views it is looked up as of now.
                    if (m_SurfaceView == SurfaceViews.TotalRecall)
                    {
                        currentDateOfView = this.timeline.CurrentDateTime;
                    }

                    var form = new StorageRectangle();
                    // If a position stored before that date exists, its size becomes the view's
                    // minimum size. Its stored location is not used here, because placement comes
                    // from canvas2DLeft and canvas2DTop.
                    if (m_contextProcessor.GetLatestPositionBeforeDate(informationEntityViewControl.InformationEntityId, currentDateOfView, ref form))
                    {

                        // This is a fix to override the min width/height when loading.
                        var rect = form.ToRect();
                        double fixWidth = rect.Width;
                        double fixHeight = rect.Height;

                        informationEntityViewControl.MinWidth = fixWidth;
                        informationEntityViewControl.MinHeight = fixHeight;
                    }

                    double fixLeft = canvas2DLeft;
                    double fixTop = canvas2DTop;

                    InformationEntityViewControl loaded = informationEntityViewControl;
                    // LoadCompleted is hooked before the view joins the canvas, so the metaball
                    // refresh in sh_LoadCompleted also runs for the first load.
                    loaded.LoadCompleted += new InformationEntityViewControl.LoadCompletedEventHandler(sh_LoadCompleted);
                    // The position is held in the RenderTransform matrix, which is cast to
                    // MatrixTransform, rather than in Canvas.Left/Top.
                    // SaveCurrentInformationViewPosition reads it back from the matrix offsets,
                    // and ChangeCurrentInformationEntityViewPosition changes the same matrix.
                    var matrix = ((MatrixTransform)loaded.RenderTransform).Matrix;
                    matrix.Transform(new Point(loaded.ActualWidth / 2, loaded.ActualHeight / 2));
                    matrix.Translate(fixLeft, fixTop);
                    // A frozen copy replaces the transform, which lets the matrix be rebuilt on
                    // each move.
                    loaded.RenderTransform = new MatrixTransform(matrix).GetAsFrozen() as Transform;
                    this.spaceCanvas.Children.Add(loaded);

                    isAdded = true;
                    
                    //force metaballs.

                    if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect)
                    {
                        // The ellipse is attached at once. A one-shot timer redraws the metaballs
                        // half a second later and stops itself on its first tick, so it fires only
                        // once per added view.
                        m_metaballs.AttachEllipse(loaded);

                        DispatcherTimer timer = new DispatcherTimer();
                        timer.Interval = TimeSpan.FromSeconds(0.5);
                        timer.Tick += delegate
                        {
                            m_metaballs.UpdateVisual();
                            timer.Stop();
                        };
                        timer.Start();
                    }
               

                    // Routes the view's forget, related-entities and comment requests to this
                    // window's handlers.
                    informationEntityViewControl.ForgetCalled += new InformationEntityViewControl.ForgetEventHandler(informationEntityViewControl_ForgetCalled);

                    informationEntityViewControl.RelatedEntitiesViewRequested += new InformationEntityViewControl.RelatedEntitiesViewRequestedEventHandler(informationEntityViewControl_RelatedEntitiesViewRequested);

                    informationEntityViewControl.CommentDialogRequested += new InformationEntityViewControl.CommentDialogRequestedEventHandler(informationEntityViewControl_CommentDialogRequested);
                }
            }

            return isAdded;
        }

        /// <summary>
        /// When exactly three touches are directly over the view and areNear returns true for them,
        /// the inline contextual menu opens at the touch position.
        /// </summary>
        void informationEntityViewControl_TouchDown(object sender, TouchEventArgs e)
        {
            InformationEntityViewControl receivedControl = sender as InformationEntityViewControl;

            if (receivedControl.TouchesDirectlyOver.Count() == 3 && areNear(receivedControl.TouchesDirectlyOver, receivedControl))
            {
                ShowInlineEntityContextualMenu(e.GetTouchPoint(receivedControl).Position, receivedControl.InformationEntity);
            }
        }

        /// <summary>
        /// Refreshes this view's metaball once its content has loaded, and only when the clusters
        /// effect is on.
        /// </summary>
        void sh_LoadCompleted(InformationEntityViewControl sender, EventArgs e)
        {
            if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect)
                m_metaballs.Update(sender);
        }

        /// <summary>
        /// On F1, checks the entity's questions as of now every 500 ms. The first time any exist,
        /// the first one is shown in a message box. After that the loop keeps waiting in 500 ms
        /// steps without checking again.
        /// </summary>
        private async void informationEntityViewControl_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                var questionFound = false;
                while (true)
                {
                    if (!questionFound)
                    {
                        var questions = ((sender as InformationEntityViewControl).InformationEntity).GetQuestions(DateTime.Now);

                        if (questions.Length > 0)
                        {
                            var firstQuestion = questions.First();

                            MessageBox.Show(firstQuestion);

                            questionFound = true;
                        }
                    }

                    await Task.Delay(500);
                }
            }
        }

        /// <summary>
        /// Swaps the standard completion handler for an inline one, then requests metadata for the
        /// URL held in the context menu's Tag. The inline handler acts only when args.Token matches
        /// a pending operation in m_webPageAnalysisOperations.
        /// </summary>
        private async void ElementMenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            m_wpap.GetMetadataCompleted -= m_wpap_GetMetadataCompleted;

            m_wpap.GetMetadataCompleted += async (provider, args) =>
                {
                    // Unlike m_wpap_GetMetadataCompleted, this handler does not remove the matched
                    // operation from the list.
                    var completedOperations = m_webPageAnalysisOperations.Where(c => c.OperationId == args.Token).ToList();
                    
                    if (completedOperations.Count > 0)
                    {
                        var operation = completedOperations.First();
                        var entityId = operation.EntityId;

                        // Publishes the same workspace snapshots and DerivedFromRelations as the
                        // standard handler, with a fixed width of 1024. Here this runs on the
                        // thread that raised the event.
                        Guid workspaceId = Guid.NewGuid();

                        foreach (var workspaceThumbnail in args.Result.WorkspaceThumbnailFilenames)
                        {
                            System.Drawing.Image imgSrc = System.Drawing.Bitmap.FromFile(workspaceThumbnail);

                            Guid thumbnailId;
                            var wps = m_contextProcessor.BuildWebPageSnapshotEntity(workspaceId, workspaceThumbnail, imgSrc.Width, imgSrc.Height, 1024, DateTime.Now, out thumbnailId);
                            m_contextProcessor.Publish(wps);

                            DerivedFromRelation thumbRel = new DerivedFromRelation(thumbnailId, entityId, DateTime.Now);
                            m_contextProcessor.Publish(thumbRel);

                            imgSrc.Dispose();
                        }


                        var infoPacket = new WebPagePartialViewControl(args.Result);
                        infoPacket.InformationEntityId = entityId;
                        infoPacket.ZoomLevel = this.ZoomLevel;
                        infoPacket.SpaceCanvasScaleX = this.SpaceCanvasScaleX;
                        infoPacket.SpaceCanvasScaleY = this.SpaceCanvasScaleY;
                        // Only adding the view to spaceCanvas is sent through the dispatcher, and
                        // Invoke waits until the add is done.
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            this.spaceCanvas.Children.Add(infoPacket);
                        }));

                        // Each title region of the analysis becomes a minimap item, scaled by
                        // screen width over ThumbnailWidth. A 1920 px screen with a ThumbnailWidth
                        // of 256 gives a factor of 7.5.
                        var result = args.Result.TitlePoints;
                        int x = Convert.ToInt32(System.Windows.SystemParameters.FullPrimaryScreenWidth);
                        int y = Convert.ToInt32(System.Windows.SystemParameters.FullPrimaryScreenHeight);
                        var regionList = (from r in result select (new System.Drawing.Region(new System.Drawing.Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height))));

                        var minimap = (from rgn in regionList select (rgn.ToMinimapItem((double)x / (double)ThumbnailWidth, "Default", DateTime.Now))).ToList();

                        //Get the Summary image
                        System.Drawing.Image imgNew = System.Drawing.Bitmap.FromStream(args.Result.ThumbnailFetched);

                        FileName bestImageFile = default(FileName);

                       var imageFilenameWithoutExtentsion = "Thumbnail_";

                //This is dynamic incase we want to do something real time work with this in the future
                        var imageReference = (from item in minimap let xRangePx = (int)(item.xRange * y) let yRangePx = (int)(item.yRange * y)

                                              where (xRangePx >= 256 && yRangePx >= 256)
                                              orderby item.confidenceOfInclusion descending, xRangePx descending
                                              select item).Take(1);

                        // Count() runs the query again. Since Take(1) yields at most one item and
                        // the loop breaks after it, at most one crop is committed.
                        if (imageReference.Count() > 0)
                        {
                            foreach (var imageReferenceItem in imageReference)
                            {
        //For anything the minimap is a percentage basis not pixels so we have to multiple it by the image width
                     int intTop = (int)(imageReferenceItem.y1 * imgNew.Width);
                 // Both offsets use the fractional coordinates times the image width. The crop is
                 // 512 px per side, or the whole side of a smaller image, and the origin is pulled
                 // back so the crop stays inside. On an 800x600 image, x1 = 0.5 and y1 = 0.9 give
                 // 400 and 720, which clamp to 288 and 88 for a 512x512 crop.
                 int intLeft = (int)(imageReferenceItem.x1 * imgNew.Width);
        //So we get 512x512, or the whole side of a smaller image, kept inside the image
                    int intWidth = Math.Min(512, imgNew.Width);
                int intHeight = Math.Min(512, imgNew.Height);
                    intTop = Math.Min(intTop, imgNew.Height - intHeight);
                    intLeft = Math.Min(intLeft, imgNew.Width - intWidth);

                    // The image is copied into a Bitmap so Clone can cut the rectangle with the
                    // same pixel format.
                    using (System.Drawing.Bitmap bmpImage = new System.Drawing.Bitmap(imgNew))
                     {
                     var bmpCrop = ((System.Drawing.Bitmap)bmpImage).Clone(new System.Drawing.Rectangle(intLeft, intTop, intWidth, intHeight), bmpImage.PixelFormat);

          byte[] arrFile;// converted from image
                    // The crop is encoded as PNG into a byte array, which is committed to local
                    // storage as "Thumbnail_.png".
                    using (MemoryStream stmFile = new MemoryStream())
                        {
                     bmpCrop.Save(stmFile, System.Drawing.Imaging.ImageFormat.Png);
                     arrFile = stmFile.ToArray();
            }
    //After converted create the file
        bestImageFile = m_contextProcessor.FileLocator.Commit(arrFile, imageFilenameWithoutExtentsion + ".png", LocatorDestination.Local);
         }

                       break;
        }
        }

       // The entity is collapsed while PublishMetadataLight stores the minimap on a thread-pool
       // task, and becomes visible again only after that task is awaited.
       m_contextProcessor.SetVisibilityOfEntityAndAssociatedEntities(entityId, Visibility.Collapsed);
                        var task = Task.Run(() => { m_contextProcessor.PublishMetadataLight(entityId, minimap); });

                        await task;

                        m_contextProcessor.SetVisibilityOfEntityAndAssociatedEntities(entityId, Visibility.Visible);

                        // The view is synced only after the metadata has been published, so it
                        // reflects the new minimap.
                        infoPacket.SyncUpViewWithInformationEntity();
                        infoPacket.Tag = workspaceId;


                        infoPacket.ForgetCalled += new InformationEntityViewControl.ForgetEventHandler(informationEntityViewControl_ForgetCalled);

                        infoPacket.RelatedEntitiesViewRequested += new InformationEntityViewControl.RelatedEntitiesViewRequestedEventHandler(informationEntityViewControl_RelatedEntitiesViewRequested);


                        infoPacket.OpenWorkspaceCalled += infoPacket_OpenWorkspaceCalled;



                        if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect)
                            this.m_metaballs.AttachEllipse(infoPacket);

                        useRendering = true;

                        double newLeft = operation.Point.X;
                        double newTop = operation.Point.Y;

                        Canvas.SetLeft(infoPacket, newLeft);
                        Canvas.SetTop(infoPacket, newTop);
                    }
                };

            // ContextMenu.Tag must hold the page URL, and ToString() is called on it as it stands.
            m_wpap.GetMetadata(((MenuItem)sender).ContextMenu.Tag.ToString());
        }

        /// <summary>
        /// Comment requests open the context panel in Comments mode.
        /// </summary>
        private void informationEntityViewControl_CommentDialogRequested(object sender, CommentDialogRequestEventArgs args)
        {
            this.ShowInformationEntityPropertiesDialog(args);
        }

        /// <summary>
        /// Related-entities requests open the context panel in Similar mode.
        /// </summary>
        private void informationEntityViewControl_RelatedEntitiesViewRequested(object sender, RelatedEntitiesViewRequestEventArgs args)
        {
            this.ShowInformationEntityPropertiesDialog(args);
        }

        /// <summary>
        /// Shows the context panel for entity in the given mode, refreshes the timeline, and wires
        /// the panel's four buttons to closures over this entity. It then sets the mode label's
        /// text and its visibility for the timeline selection.
        /// </summary>
        private async void ShowInformationEntityPropertiesDialog(InformationEntity entity, InfoPanelMode mode)
        {
            // The panel is added to the grid only when it is absent, because WPF does not allow
            // the same element to be added twice.
            if (!LayoutItemsGrid.Children.Contains(ContextPanel))
            {
                LayoutItemsGrid.Children.Add(ContextPanel);
            }

            HelpButtonBorder.Visibility = System.Windows.Visibility.Collapsed;
            ContextPanel.ChangeMode(mode);
            ContextPanel.Restructure(entity, CurrentMinimap);


            // The first Timeline on the chart canvas shows the current dates, and the timeline is
            // then redrawn.
            var timeline = this.timeline.localChartsCanvas.Children.OfType<Timeline>().FirstOrDefault();
            timeline.ShowCurrentDatesInTimeline();
            this.timeline.ReInvalidateTimeline();

            // Each button handler is kept in a field so that the closure for the previous entity
            // can be unsubscribed here. Without this, every opening of the panel would add another
            // handler, and one click would act on every entity shown before.
            ContextPanel.MaximumClicked -= m_contextPanelMaximumClicked;
            ContextPanel.MinimizeClicked -= m_contextPanelMinimizeClicked;
            ContextPanel.OpenItemClicked -= m_contextPanelOpenItemClicked;
            ContextPanel.ViewImageClicked -= m_contextPanelViewImageClicked;

            // Maximize indexes the entity, publishes a new InformationScopeRelation for it and
            // opens ContextPanel.LatestLink in the browser. That link must be an absolute URI.
            ContextPanel.MaximumClicked += m_contextPanelMaximumClicked = ((sender1, args) =>
            {
                m_contextProcessor.CreateIndex(entity.InformationEntityId);

                m_contextProcessor.Publish(new InformationScopeRelation(Guid.NewGuid(), entity.InformationEntityId, DateTime.Now));

                SurfaceBrowserControl.Visibility = System.Windows.Visibility.Visible;

                HelpButtonBorder.Visibility = System.Windows.Visibility.Visible;

                SurfaceBrowserControl.SafeNavigate(new Uri(ContextPanel.LatestLink, UriKind.Absolute));
            });

            ContextPanel.MinimizeClicked += m_contextPanelMinimizeClicked = ((sender1, args) =>
            {
                SurfaceBrowserControl.Visibility = System.Windows.Visibility.Collapsed;
                if (!LayoutItemsGrid.Children.Contains(ContextPanel))
                    LayoutItemsGrid.Children.Add(ContextPanel);
                ContextPanel.Restructure(entity, CurrentMinimap);
            });

            // Opens in the browser the filename of the first RelatesToRelation leading from this
            // entity. First() throws if there is none.
            ContextPanel.OpenItemClicked += m_contextPanelOpenItemClicked = async (sender1, args) =>
                {
                    SurfaceBrowserControl.Visibility = System.Windows.Visibility.Visible;

                    HelpButtonBorder.Visibility = System.Windows.Visibility.Visible;

                    var relationsTo = entity.Relations.Where(c => c is RelatesToRelation && c.FromInformationEntityId == entity.InformationEntityId).First();
                    var filename = (relationsTo as RelatesToRelation).ToInformationEntity.InformationObject.Filename;
                    
                    if (filename.IndexOf("http:") != 0 && filename.IndexOf("https:") != 0)
                        filename = "http://" + filename;

                    SurfaceBrowserControl.SafeNavigate(new Uri(filename, UriKind.Absolute));
                };

            // Indexes the entity and publishes a scope relation as Maximize does. It then opens an
            // ImageEditor on the file the FileLocator finds for the related entity's filename, and
            // removes the editor when Done is clicked.
            ContextPanel.ViewImageClicked += m_contextPanelViewImageClicked = ((sender1, args) =>
            {
                m_contextProcessor.CreateIndex(entity.InformationEntityId);

                m_contextProcessor.Publish(new InformationScopeRelation(Guid.NewGuid(), entity.InformationEntityId, DateTime.Now));

                ImageEditor imgEditor = new ImageEditor();

                SurfaceCanvasLayer.Children.Add(imgEditor);
                
                var relationsTo = entity.Relations.Where(c => c is RelatesToRelation && c.FromInformationEntityId == entity.InformationEntityId).First();
                var filename = (relationsTo as RelatesToRelation).ToInformationEntity.InformationObject.Filename;

                imgEditor.ImageOpen(m_contextProcessor.FileLocator.Find(filename));

                imgEditor.DoneButtonClicked += ((s, a) =>
                {
                    SurfaceCanvasLayer.Children.Remove(imgEditor);
                });
            });
            
            // Only Similar and Comments set the label text; any other mode keeps the text the
            // label already had.
            switch (mode)
            {
                case InfoPanelMode.Similar :
                    tbCanvasMode.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tbCanvasMode.Text = "TAGS";
                    }));
                break;
            
                case InfoPanelMode.Comments :
                    tbCanvasMode.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tbCanvasMode.Text = "COMMENTS";
                    }));
                break;
            }


            // The entity's visibility across the timeline's selected range decides whether the
            // mode label is shown, and the label is updated through BeginInvoke.
            var visibility = m_contextProcessor.GetInformationEntityVisibility(entity.InformationEntityId, this.timeline.SelectionRange.Start, this.timeline.SelectionRange.End);
            tbCanvasMode.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    tbCanvasMode.Visibility = visibility;
                                }));
        }


        /// <summary>
        /// Maps a related-entities request to Similar mode.
        /// </summary>
        private void ShowInformationEntityPropertiesDialog(RelatedEntitiesViewRequestEventArgs args)
        {
            this.ShowInformationEntityPropertiesDialog(args.InformationEntity, InfoPanelMode.Similar);     
        }

        /// <summary>
        /// Maps a comment request to Comments mode.
        /// </summary>
        private void ShowInformationEntityPropertiesDialog(CommentDialogRequestEventArgs args)
        {
            this.ShowInformationEntityPropertiesDialog(args.InformationEntity, InfoPanelMode.Comments);     
        }

        /// <summary>
        /// Forgets the entity only when exactly one view of it is on the canvas. Its metaball is
        /// detached after ForgetEntity has finished.
        /// </summary>
        async void informationEntityViewControl_ForgetCalled(object sender, ForgetEventArgs args)
        {

            List<InformationEntityViewControl> listOfTags = spaceCanvas.Children.OfType<InformationEntityViewControl>().ToList();
            var onScreenItemsFromThisPublisher = (from i in listOfTags where i.InformationEntityId == args.InformationEntity.InformationEntityId select i).ToList();

            if (onScreenItemsFromThisPublisher.Count == 1)
            {
                InformationEntityViewControl selectedTagVisual = onScreenItemsFromThisPublisher.First();

                await ForgetEntity(args.InformationEntity.InformationEntityId, listOfTags);

                if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect)
                    m_metaballs.DetachEllipse(selectedTagVisual);
            }
        }

        /// <summary>
        /// Shows a ForgetUndoDialog at the layer's top-left corner, sized to 80% of the layer, and
        /// waits while a busy indicator runs. It then re-adds the dialog with filters built from
        /// the first id only; an empty list makes First() throw.
        /// </summary>
        private async Task ShowForgetDialog(List<Guid> entitiesIds)
        {
            ForgetUndoDialog forgetWindow = new ForgetUndoDialog(this.m_contextProcessor, this.SurfaceCanvasLayer);
            List<Guid> ids = new List<Guid>();

            ids.Add(entitiesIds.First()); 
            
            forgetWindow.Width = SurfaceCanvasLayer.ActualWidth * .8;
            forgetWindow.Height = SurfaceCanvasLayer.ActualHeight * .8;

            forgetWindow.SetValue(Canvas.LeftProperty, 0d);
            forgetWindow.SetValue(Canvas.TopProperty, 0d);

            this.SurfaceCanvasLayer.Children.Add(forgetWindow);
            var busyIndicator = new BusyIndicator(SurfaceCanvasLayer);
            await Task.Run(() => { busyIndicator.Show(4000); });

            SurfaceCanvasLayer.Children.Remove(forgetWindow);
            forgetWindow.GenerateFiltersFromEntities(ids);
            SurfaceCanvasLayer.Children.Add(forgetWindow);
        }

        /// <summary>
        /// Turns item movement off, takes the entity off the screen, forgets it and gathers the ids
        /// related or linked to it. After the busy indicator it clears those ids from the screen
        /// set where no view of them remains, removes the forgotten entity's views and turns
        /// movement back on.
        /// </summary>
        private async Task ForgetEntity(Guid entityId, List<InformationEntityViewControl> listOfEntitiesOnScreen)
        {
            var busyIndicator = new BusyIndicator(SurfaceCanvasLayer);
            // While this is false, ChangeCurrentInformationEntityViewPosition ignores
            // manipulations, so views do not move during removal.
            m_enableItemMovement = false;
            db.RemoveFromScreen(entityId);
            m_contextProcessor.Forget(entityId);

            List<Guid> relevantEntities = m_contextProcessor.GetRelevantEntityIds(entityId);
            // Linked ids are added to the relevant ones; duplicates are possible and are simply
            // processed twice.
            relevantEntities.AddRange(m_contextProcessor.GetEntityIdsLinkedToRelevantEntity(entityId));

            await Task.Run(() => { busyIndicator.Show(4000); });

            var contents = spaceCanvas.Children.OfType<InformationEntityViewControl>().ToList();

            foreach (var child in contents)
            {
                // Views that have no entity are skipped.
                if (child.InformationEntity == null)
                    continue;

               var onScreenItemsFromThisPublisher = (from i in listOfEntitiesOnScreen
                                                     where i.InformationEntityId == child.InformationEntityId
                                                     select i).ToList();
               // For each view listed once, every related id that has no single listed view, or
               // whose view has left the canvas, is removed from db's screen set. Related ids
               // whose view is still on the canvas stay. The same pass repeats for each such view
               // and gives the same result each time.
               if (onScreenItemsFromThisPublisher.Count == 1)
               {
                   foreach (var relatedEntityId in relevantEntities)
                   {
                       var onScreenRelatedItem = (from i in listOfEntitiesOnScreen
                                                  where i.InformationEntityId == relatedEntityId
                                                  select i).ToList();

                       if (onScreenRelatedItem.Count != 1)
                       {
                           db.RemoveFromScreen(relatedEntityId);
                       }
                       else
                       {
                           var relatedEntityIdOnscreen = onScreenRelatedItem.First();
                           if (!spaceCanvas.Children.Contains(relatedEntityIdOnscreen))
                           {
                               db.RemoveFromScreen(relatedEntityId);
                           }
                       }
                   }
               }
               

                // Only views of the forgotten entity itself leave the canvas; views of related
                // entities stay.
                if (spaceCanvas.Children.Contains(child) && child.InformationEntity.InformationEntityId == entityId)
                {
                    this.spaceCanvas.Children.Remove(child);
                }
            }

            m_enableItemMovement = true;

        }

        /// <summary>
        /// Saves the current information view position.
        /// </summary>
        private void SaveCurrentInformationViewPosition(FrameworkElement dragElement)
        {
            // With userForm false, the empty rectangle is ignored and the size comes from the
            // view's actual size.
            SaveCurrentInformationViewPosition(dragElement, new StorageRectangle(),false);
        }

        /// <summary>
        /// Generates the first position.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="classification">The classification.</param>
        /// <returns></returns>
        private StorageRectangle GenerateFirstPosition(System.Windows.Point offset, string classification)
        {
            //Temporarily we hardcode the control size so we can just use our point and use anything we want
            StorageRectangle form = new StorageRectangle();
            // Chooses a default size by classification, with trailing spaces trimmed: Topic and
            // Task have their own values, and every other classification gets 110 and 102.
            double fixWidth;
            double fixHeight;

            string filetype1 = Constants.Meanings.Image;
            string filetype2 = Constants.Meanings.PlainTextDocument;
            string filetype3 = Constants.Meanings.Presentation;
            string filetype4 = Constants.Meanings.Spreadsheet;
            string filetype5 = Constants.Meanings.TextDocument;
            string filetype6 = Constants.Meanings.PDFDocument;
            string filetype7 = Constants.File;
            string filetype8 = Constants.Meanings.Topic;
            string filetype9 = Constants.Meanings.Task;
            string filetype10 = Constants.Meanings.WebPage;

            string currentFiletype = (classification.TrimEnd(' '));

            if (currentFiletype == filetype1)
            {
                fixWidth = 110;
                fixHeight = 102;
            }
            else if (currentFiletype == filetype2)
            {
                fixWidth = 110;
                fixHeight = 102;
            }
            else if (currentFiletype == filetype3)
            {
                fixWidth = 110;
                fixHeight = 102;
            }
            else if (currentFiletype == filetype4)
            {
                fixWidth = 110;
                fixHeight = 102;
            }
            else if (currentFiletype == filetype5)
            {
                fixWidth = 110;
                fixHeight = 102;
            }
            else if (currentFiletype == filetype6)
            {
                fixWidth = 110;
                fixHeight = 102;
            }
            else if (currentFiletype == filetype7)
            {
                fixWidth = 110;
                fixHeight = 102;
            }
            else if (currentFiletype == filetype8)
            {
                fixWidth = 28;
                fixHeight = 100;
            }
            else if (currentFiletype == filetype9)
            {
                fixWidth = 50;
                fixHeight = 100;
            }
            else if (currentFiletype == filetype10)
            {
                fixWidth = 110;
                fixHeight = 102;
            }
            else
            {
                fixWidth = 110;
                fixHeight = 102;
            }

            // Height goes first here, and the values are the swapped counterparts of those in
            // SaveCurrentInformationViewPosition. As a result, both methods hand the same pair on
            // for a classification: Topic gives (offset, 100, 28) in both.
            form = this.GetTranslatedStorageRectangle(offset, fixHeight, fixWidth);

            return form;
        }

        /// <summary>
        /// Saves the current information view position.
        /// </summary>
        /// <param name="dragElement">The drag element.</param>
        /// <param name="form">The form.</param>
        private void SaveCurrentInformationViewPosition(FrameworkElement dragElement, StorageRectangle form, bool userForm)
        {
            // Saves a position only for an InformationEntityViewControl. The position comes from
            // the render transform offsets, and the size comes from the view or from the given
            // form. It is stored with the time stamp chosen below, and the z-index is reset to 0
            // after the raise to 1 during a move.
            if (dragElement != null)
            {
                var icon = dragElement as InformationEntityViewControl;
                if (icon != null)
                {
                    Panel.SetZIndex(dragElement, 0);

                    var matrix = dragElement.RenderTransform.Value;
                    double offsetX = matrix.OffsetX;
                    double offsetY = dragElement.RenderTransform.Value.OffsetY;

                    var offset = new Point(offsetX, offsetY);

                    // UpdateLayout measures a view that was only just added, for example by
                    // StartAddWebPageItem, so its ActualWidth and ActualHeight are real sizes
                    // rather than 0.
                    icon.UpdateLayout();
                    double fixWidth = 0;
                    double fixHeight = 0;
                    if (!userForm)
                    {
                        fixWidth = icon.ActualWidth;
                        fixHeight = icon.ActualHeight;
                    }
                    else
                    {
                        // A user form's width is A22.X - A21.X and its height is A22.Y - A12.Y.
                        fixWidth = form.A22.X - form.A21.X;
                        fixHeight = form.A22.Y - form.A12.Y;
                    }

                    // Defaults apply only when both dimensions are 0; a single zero dimension is
                    // kept as it is.
                    if (((fixWidth == fixHeight) && (fixHeight == 0)))
                    {
                        string filetype1 = Constants.Meanings.Image;
                        string filetype2 = Constants.Meanings.PlainTextDocument;
                        string filetype3 = Constants.Meanings.Presentation;
                        string filetype4 = Constants.Meanings.Spreadsheet;
                        string filetype5 = Constants.Meanings.TextDocument;
                        string filetype6 = Constants.Meanings.PDFDocument;
                        string filetype7 = Constants.File;
                        string filetype8 = Constants.Meanings.Topic;
                        string filetype9 = Constants.Meanings.Task;
                        string filetype10 = Constants.Meanings.WebPage;

                        string currentFiletype = (icon.InformationEntity.Classification.TrimEnd(' '));

                        if (currentFiletype == filetype1)
                        {
                            fixWidth = 102;
                            fixHeight = 110;
                        }
                        else if (currentFiletype == filetype2)
                        {
                            fixWidth = 102;
                            fixHeight = 110;
                        }
                        else if (currentFiletype == filetype3)
                        {
                            fixWidth = 102;
                            fixHeight = 110;
                        }
                        else if (currentFiletype == filetype4)
                        {
                            fixWidth = 102;
                            fixHeight = 110;
                        }
                        else if (currentFiletype == filetype5)
                        {
                            fixWidth = 102;
                            fixHeight = 110;
                        }
                        else if (currentFiletype == filetype6)
                        {
                            fixWidth = 102;
                            fixHeight = 110;
                        }
                        else if (currentFiletype == filetype7)
                        {
                            fixWidth = 102;
                            fixHeight = 110;
                        }
                        else if (currentFiletype == filetype8)
                        {
                            fixWidth = 100;
                            fixHeight = 28;
                        }
                        else if (currentFiletype == filetype9)
                        {
                            fixWidth = 100;
                            fixHeight = 50;
                        }
                        else if (currentFiletype == filetype10)
                        {
                            fixWidth = 102;
                            fixHeight = 110;
                        }
                        else
                        {
                            fixWidth = 102;
                            fixHeight = 110;
                        }
                    }

                    var infoRect = this.GetTranslatedStorageRectangle(offset, fixWidth, fixHeight);

                    DateTime currentDateTime = DateTime.Now;

                    // In TotalRecall the position is stored at the timeline's date, so later
                    // lookups made before that date do not see it.
                    if (m_SurfaceView == SurfaceViews.TotalRecall)
                    {
                        currentDateTime = this.timeline.CurrentDateTime;
                    }

                    // Stored positions are read back by GetLatestPositionBeforeDate when a view is
                    // added.
                    this.m_contextProcessor.RememberPosition(icon.InformationEntityId, infoRect, currentDateTime);
                }
            }
        }

        /// <summary>
        /// Changes the current information entity view position.
        /// </summary>
        /// <param name="ManipulationOriginX">The manipulation origin X.</param>
        /// <param name="ManipulationOriginY">The manipulation origin Y.</param>
        /// <param name="Rotation">The rotation.</param>
        /// <param name="ScaleX">The scale X.</param>
        /// <param name="ScaleY">The scale Y.</param>
        /// <param name="TranslationX">The translation X.</param>
        /// <param name="TranslationY">The translation Y.</param>
        private void ChangeCurrentInformationEntityViewPosition(FrameworkElement m_dragElement, double ManipulationOriginX, double ManipulationOriginY, double Rotation, double ScaleX, double ScaleY, double TranslationX, double TranslationY, bool m_isTouchSource)
        {
            // Applies one manipulation delta to the view's matrix, but only while the view is on
            // the canvas and movement is enabled. Scaling is around the view's current center.
            // Touch input also rotates, and its translation is divided by the canvas scale. Other
            // input is translated as it comes.
            if (this.spaceCanvas.Children.Contains(m_dragElement) && m_enableItemMovement)
            {
                // The cast relies on the MatrixTransform that AddInformationEntityToCanvas2D
                // assigned.
                var matrix = ((MatrixTransform)m_dragElement.RenderTransform).Matrix;
                
                var pt = matrix.Transform(new Point(m_dragElement.ActualWidth / 2, m_dragElement.ActualHeight / 2));
                matrix.ScaleAt(ScaleX, ScaleY, pt.X, pt.Y);

                double newTranslationX = TranslationX;
                double newTranslationY = TranslationY;
                
                if (m_isTouchSource)
                {
                    // Dividing by the canvas scale turns screen movement into canvas units: a 30
                    // px drag at SpaceCanvasScaleX = 2 moves the view 15 units.
                    matrix.RotateAt(Rotation, pt.X, pt.Y);
                    //Adjust translation to new canvas scale.
                    newTranslationX /= this.SpaceCanvasScaleX;
                    newTranslationY /= this.SpaceCanvasScaleY;

                    matrix.Translate(newTranslationX, newTranslationY);
                }
                else
                {
                    matrix.Translate(newTranslationX, newTranslationY);
                }


                m_dragElement.RenderTransform = new MatrixTransform(matrix).GetAsFrozen() as Transform;

                var view = m_dragElement as InformationEntityViewControl;

                // Moves the first minimap item of this entity by a hundredth of the translation
                // and keeps it one unit wide and high. A translation of 50 adds 0.5 to x1, and x2
                // becomes x1 + 1.
                var listOfMinimapItems = m_minimapItems.Where(m => m.EntityId == view.InformationEntity.InformationEntityId).ToList();
                if (listOfMinimapItems.Count > 0)
                {
                    var currentMinimapItemForThisEntity = listOfMinimapItems.First();
                    currentMinimapItemForThisEntity.x1 += newTranslationX /100;
                    currentMinimapItemForThisEntity.y1 += newTranslationY /100;
                    currentMinimapItemForThisEntity.x2 = currentMinimapItemForThisEntity.x1 + 1;
                    currentMinimapItemForThisEntity.y2 = currentMinimapItemForThisEntity.y1 + 1;

                    this.useRendering = true;
                }

                if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect)
                    m_metaballs.Update(m_dragElement);

                // Z-index 1 keeps the moved view above views at 0 until
                // SaveCurrentInformationViewPosition resets it.
                Panel.SetZIndex(m_dragElement, 1);
            }
        }

        /// <summary>
        /// Undo the last movement of entity position.
        /// </summary>
        /// <param name="entity">The entity.</param>
        private void UndoLastMovementOfentity(InformationEntity entity)
        {
        }

        /// <summary>
        /// Collapses the first inline add menu and the first entity context menu in each of the two
        /// layers, leaving them in place. It then collapses both layers and restores spaceCanvas to
        /// full opacity.
        /// </summary>
        private void RemoveAllInlineMenus()
        {
            //Remove any Inline Add Menu's
            var inlineMenus = spaceCanvasContextualMenusLayer.Children.OfType<InlineMenuAddInformationEntities>().ToList();
            if (inlineMenus.Count() > 0)
            {
                inlineMenus.First().Visibility = System.Windows.Visibility.Collapsed;
            }

            var contextualMenu = spaceCanvasContextualMenusLayer.Children.OfType<EntityContextMenu>().ToList();
            if (contextualMenu.Count > 0)
            {
                contextualMenu.First().Visibility = System.Windows.Visibility.Collapsed;
            }

            var selectedItemsContextualMenu = contextualMenusSelectedItemsGrid.Children.OfType<EntityContextMenu>().ToList();
            if (selectedItemsContextualMenu.Count > 0)
            {
                selectedItemsContextualMenu.First().Visibility = System.Windows.Visibility.Collapsed;
            }

            spaceCanvasContextualMenusLayer.Visibility = System.Windows.Visibility.Collapsed;
            contextualMenusSelectedItemsGrid.Visibility = System.Windows.Visibility.Collapsed;
            spaceCanvas.Opacity = 1;
        }

        /// <summary>
        /// Shows the inline entity contextual menu.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="entity">The entity.</param>
        private void ShowInlineEntityContextualMenu(Point position, InformationEntity entity)
        {
            // Forwards with an empty list of ids and false.
            ShowInlineEntityContextualMenu(position, entity, new List<Guid>(), false);
        }
    }
}
