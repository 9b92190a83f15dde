/*
 * Turns touch gestures and manipulations on the shell window into actions on the zoomable space
 * canvas and its entity views. Taps and double taps select entities or open inline menus, and
 * three close fingers also open a menu. Manipulation events either move one entity view or pan and
 * zoom the whole canvas through a shared matrix transform. The horizontal canvas scale feeds the
 * zoom level, and a threshold of 0.6 on that level decides whether entities can be moved. Saved
 * workspace views are loaded into the fish-eye timeline panel and restored onto the canvas
 * transform through the dispatcher.
 */
using Microsoft.Surface.Presentation.Input;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.Universe.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;


namespace DaldaLor.ContextPlatform.Universe {
    
    
    /// <summary>
    /// ShellWindow
    /// </summary>
    public partial class ShellWindow : Window {

        /// <summary>
        /// Taps that land in the sidebar or search pane are ignored, but the event is still marked
        /// handled. When m_opened is set, the tap only clears it and the drag element. Otherwise
        /// the tap selects the entity under the finger and opens its drawer, or starts pan-zoom
        /// when the source is the window itself.
        /// </summary>
        private void Window_TapGesture(object sender, Blake.NUI.WPF.Gestures.GestureEventArgs e) {
            Debug.WriteLine("Tap");
            if (!sidebarPane.IsTouchInSidebarPane && !searchPane.IsTouchInSearchPane) {
                if (m_opened) {
                    m_opened = false;
                    m_dragElement = null;
                } else {
                    m_dragElement = e.Source as FrameworkElement;
                    Point touchPoint = e.TouchDevice.GetTouchPoint(spaceCanvas).Position;

                    // Inline menus stay open when the tap falls inside m_DoNotCloseInlineMenuArea,
                    // so taps on a menu don't close it.
                    if (!m_DoNotCloseInlineMenuArea.Contains(touchPoint)) {
                        RemoveAllInlineMenus();
                    }

                    bool entityFound = false;
                    InformationEntity entity = new InformationEntity();
                    // Hit testing uses the current time unless the timeline fish-eye item is
                    // selected. In that case it uses the time the timeline points at, so entities
                    // are found as they were then.
                    DateTime time = DateTime.Now;
                    if (timelineViewFishEyeItem.IsSelected) {
                        time = timeline.CurrentDateTime;
                    }

                    List<Guid> entityIds = new List<Guid>();
                    // Only the first id returned by OverEntity is used. The hit counts only if the
                    // context processor can load that entity.
                    if (OverEntity(touchPoint, out entityIds, time) && m_contextProcessor.Get(entityIds.First(), out entity)) {
                        List<InformationEntityViewControl> views = spaceCanvas.Children.OfType<InformationEntityViewControl>()
                            .Where(i => i.InformationEntity.InformationEntityId == entity.InformationEntityId)
                            .ToList();
                        if (views.Count > 0) {
                            m_dragElement = views.First();
                            // Tapping an entity replaces any earlier selection with this single
                            // id.
                            m_selectedItems.Clear();
                            m_selectedItems.Add(views.First().InformationEntity.InformationEntityId);
                            entityFound = true;
                        }
                    }

                    if (entityFound) {
                        List<InformationEntityViewControl> views = spaceCanvas.Children.OfType<InformationEntityViewControl>()
                            .Where(i => i.InformationEntity.InformationEntityId == entity.InformationEntityId)
                            .ToList();
                        if (views.Count > 0) {
                            ShowOrUpdateDrawer(views.First());
                            InteractionState = InteractionState.TouchThingMove;
                        }
                    }

                    // A source of type ShellWindow means the tap hit empty space rather than an
                    // element. The viewport is remembered so that a later HasViewportChanged check
                    // can compare against it.
                    if (m_dragElement.GetType() == typeof(ShellWindow)) {
                        InteractionState = InteractionState.TouchPanZoom;
                        RememberOldViewport();
                        HideLogonMenu();
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Opens the entity contextual menu at the touch point when an entity is hit at the chosen
        /// time. Otherwise it opens the general inline menu. Any open inline menus are removed
        /// first.
        /// </summary>
        private void Window_DoubleTapGesture(object sender, Blake.NUI.WPF.Gestures.GestureEventArgs e) {
            Debug.WriteLine("DoubleTap");
            HideLogonMenu();
            Point touchPoint = e.TouchDevice.GetTouchPoint(spaceCanvas).Position;
            RemoveAllInlineMenus();

            DateTime time = DateTime.Now;
            if (timelineViewFishEyeItem.IsSelected) {
                time = timeline.CurrentDateTime;
            }

            List<Guid> entityIds = new List<Guid>();
            if (OverEntity(touchPoint, out entityIds, time)) {
                InformationEntity entity = new InformationEntity();
                if (m_contextProcessor.Get(entityIds.First(), out entity)) {
                    ShowInlineEntityContextualMenu(touchPoint, entity);
                }
            } else {
                ShowInlineMenu(touchPoint);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Three contacts that are all within 100 units of each other open a menu. On an entity
        /// view directly on the canvas this is the entity menu, and anywhere else it is the canvas
        /// inline menu.
        /// </summary>
        private void ShellWindow_TouchDown(object sender, TouchEventArgs e) {
            FrameworkElement source = e.Source as FrameworkElement;
            if (spaceCanvas.Children.Contains(source)) {
                InformationEntityViewControl view = source as InformationEntityViewControl;
                if (view.TouchesDirectlyOver.Count() == 3 && areNear(view.TouchesDirectlyOver, view)) {
                    ShowInlineEntityContextualMenu(e.GetTouchPoint(view).Position, view.InformationEntity);
                    return;
                }
            } else {
                Canvas canvas = spaceCanvas;
                if (canvas.TouchesOver.Count() == 3 && areNear(canvas.TouchesOver, canvas)) {
                    ShowInlineMenu(e.GetTouchPoint(canvas).Position);
                }
            }
        }

        /// <summary>
        /// Requires at least three contacts and checks only the first three. Every pair must differ
        /// by less than 100 on X and on Y, measured in the element's coordinates. For example,
        /// centers at (0,0), (90,50) and (40,95) pass, but moving the third to (120,95) fails the
        /// first-to-third X test.
        /// </summary>
        private bool areNear(IEnumerable<TouchDevice> contacts, FrameworkElement element) {
            Point first = TouchExtensions.GetCenterPosition(contacts.ElementAt(0), element);
            Point second = TouchExtensions.GetCenterPosition(contacts.ElementAt(1), element);
            Point third = TouchExtensions.GetCenterPosition(contacts.ElementAt(2), element);

            return Math.Abs(first.X - second.X) < 100d
                && Math.Abs(first.Y - second.Y) < 100d
                && Math.Abs(second.X - third.X) < 100d
                && Math.Abs(second.Y - third.Y) < 100d
                && Math.Abs(first.X - third.X) < 100d
                && Math.Abs(first.Y - third.Y) < 100d;
        }

        private void ShellWindow_TouchUp(object sender, TouchEventArgs e) {
        }

        /// <summary>
        /// Environment.TickCount counts milliseconds since system start, so the tick difference is
        /// how long ago the timestamp was. For example, with TickCount 50000 and a timestamp of
        /// 48000, the result is two seconds before now.
        /// </summary>
        public DateTime GetTimestamp(int timestamp) {
            DateTime time = DateTime.Now;
            time = time.AddMilliseconds(-(Environment.TickCount - timestamp));
            return time;
        }

        /// <summary>
        /// Setting spaceGrid as the manipulation container makes all later delta values relative to
        /// it. The event is left unhandled when the touch is in the contextual sidebar or search
        /// pane.
        /// </summary>
        private void Window_ManipulationStarting(object sender, ManipulationStartingEventArgs e) {
            if (!m_manipulationInsideContextualSidebar && !searchPane.IsTouchInSearchPane) {
                e.ManipulationContainer = spaceGrid;
                e.Handled = true;
            }
        }

        private void Window_ManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e) {
            if (!sidebarPane.IsTouchInSidebarPane && !searchPane.IsTouchInSearchPane) {
                // WPF measures this in device-independent units per squared millisecond, so a
                // small value lets panned content glide for a while.
                e.TranslationBehavior.DesiredDeceleration = 0.0096;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Skips the update when the touch belongs to the sidebar, the contextual sidebar or the
        /// search pane. A source that is a child of the canvas is moved as an entity view. Any
        /// other source pans and zooms the canvas.
        /// </summary>
        private void Window_ManipulationDelta(object sender, ManipulationDeltaEventArgs e) {
            Debug.WriteLine("ManipulationDelta");
            bool canManipulate = true;
            if (sidebarPane.IsTouchInSidebarPane) {
                canManipulate = false;
            }
            if (m_manipulationInsideContextualSidebar) {
                canManipulate = false;
            }
            if (searchPane.IsTouchInSearchPane) {
                canManipulate = false;
            }
            if (!canManipulate) {
                return;
            }

            HideLogonMenu();
            m_dragElement = e.Source as FrameworkElement;

            if (spaceCanvas.Children.Contains(m_dragElement)) {
                InformationEntityViewControl view = m_dragElement as InformationEntityViewControl;
                // Only one-finger manipulations move an entity. Multi-finger deltas on an entity
                // still end the handler without panning the canvas.
                if (e.Manipulators.Count() == 1) {
                    InteractionState = InteractionState.TouchThingMove;
                    double distance = e.CumulativeManipulation.Translation.Length;
                    // The drawer opens once, as the cumulative drag passes through the band
                    // between 15 and 20 units. Checking against m_selectedInformationEntity stops
                    // it from reopening for the same entity.
                    if (distance > 15d && distance < 20d && !ReferenceEquals(m_selectedInformationEntity, view.InformationEntity)) {
                        m_selectedInformationEntity = view.InformationEntity;
                        ShowOrUpdateDrawer(view);
                    }
                    ChangeCurrentInformationEntityViewPosition(m_dragElement,
                        e.ManipulationOrigin.X, e.ManipulationOrigin.Y,
                        e.DeltaManipulation.Rotation,
                        e.DeltaManipulation.Scale.X, e.DeltaManipulation.Scale.Y,
                        e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y,
                        true);
                }
                useRendering = true;
                return;
            }

            InteractionState = InteractionState.TouchPanZoom;
            m_dragElement = null;
            Canvas canvas = spaceCanvas;

            // Three-finger contacts don't pan or zoom, because TouchDown uses them for the inline
            // menu gesture.
            if (e.Manipulators.Count() != 3) {
                Matrix matrix = ((MatrixTransform)canvas.RenderTransform).Matrix;
                Vector scale = e.DeltaManipulation.Scale;
                // Above a horizontal scale of 11, only shrinking factors between 0 and 1 are
                // applied. For example, at M11 = 12 a pinch factor of 1.1 is dropped while 0.9 is
                // applied, so zoom-in stops there.
                if (matrix.M11 > 11d) {
                    if (scale.X < 1d && scale.X > 0d) {
                        matrix.ScaleAt(scale.X, scale.Y, e.ManipulationOrigin.X, e.ManipulationOrigin.Y);
                    }
                } else {
                    matrix.ScaleAt(scale.X, scale.Y, e.ManipulationOrigin.X, e.ManipulationOrigin.Y);
                }

                SpaceCanvasScaleX = matrix.M11;
                SpaceCanvasScaleY = matrix.M22;

                if (SpaceCanvasScaleX > 0.01 && SpaceCanvasScaleY > 0.01) {
                    matrix.Translate(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
                    // The frozen transform is shared by the canvas and the contextual menus layer,
                    // so menus stay aligned with the content they belong to.
                    MatrixTransform transform = (MatrixTransform)new MatrixTransform(matrix).GetAsFrozen();
                    canvas.RenderTransform = transform;
                    spaceCanvasContextualMenusLayer.RenderTransform = transform;
                    if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect) {
                        UpdateMetaballs(false);
                    }
                }
            }
        }

        /// <summary>
        /// On the end of a manipulation, this saves a dropped entity's position or offers to link
        /// it with the entities it overlaps. For a canvas pan or zoom, it sets the interaction
        /// state from the selection count and stores the viewport if it changed.
        /// </summary>
        [DebuggerStepThrough]
        private async void Window_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e) {
            Debug.WriteLine("ManipulationCompleted");
            bool canManipulate = true;
            if (sidebarPane.IsTouchInSidebarPane) {
                canManipulate = false;
            }
            if (m_manipulationInsideContextualSidebar) {
                canManipulate = false;
            }
            if (searchPane.IsTouchInSearchPane) {
                canManipulate = false;
            }

            if (canManipulate) {
                m_dragElement = e.Source as FrameworkElement;
                if (spaceCanvas.Children.Contains(m_dragElement)) {
                    // m_enableItemMovement is false below zoom level 0.6, so at that zoom a drop
                    // neither saves a position nor opens the link dialog.
                    if (m_enableItemMovement) {
                        InformationEntityViewControl view = m_dragElement as InformationEntityViewControl;
                        List<Guid> intersectedIds = new List<Guid>();
                        StorageRectangle intersection = new StorageRectangle();
                        if (IntersectsWithOtherEntities(view, out intersectedIds, out intersection)) {
                            if (intersectedIds.Count > 0) {
                                // The position is saved only when the user declines to link. A
                                // completed link leaves saving to the dialog's own handling.
                                bool linked = ShowEntitiesLinkDialog(view, intersection, intersectedIds, DaldaLor.ContextPlatform.Universe.Controls.InputType.Touch);
                                if (!linked) {
                                    SaveCurrentInformationViewPosition(m_dragElement);
                                }
                            }
                        } else {
                            SaveCurrentInformationViewPosition(m_dragElement);
                        }
                        InteractionState = InteractionState.ThingSelected;
                    }
                } else {
                    if (m_selectedItems.Count == 0) {
                        InteractionState = InteractionState.None;
                    } else if (m_selectedItems.Count == 1) {
                        InteractionState = InteractionState.ThingSelected;
                    } else if (m_selectedItems.Count > 1) {
                        InteractionState = InteractionState.ThingsSelected;
                    }

                    // The viewport is persisted only for manipulations that began on the canvas.
                    // Otherwise the timeline and sidebar flags are cleared so the next
                    // manipulation starts fresh.
                    if (!m_isManipulationInsideWorkspaceViewsTimeline && !m_manipulationInsideContextualSidebar && !searchPane.IsTouchInSearchPane) {
                        if (HasViewportChanged()) {
                            UpdateCurrentWorkspaceViewport(true);
                        }
                    } else {
                        m_isManipulationInsideWorkspaceViewsTimeline = false;
                        m_manipulationInsideContextualSidebar = false;
                    }
                }

                try {
                    if (m_dragElement != null) {
                        // Puts the dragged element back at z-index 0. Any exception from this call
                        // is swallowed.
                        Panel.SetZIndex(m_dragElement, 0);
                    }
                } catch (Exception) {
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// A zoom level of 0.6 or more enables moving entities, and anything lower disables them.
        /// The metaballs layer gets the new level only when it is nonzero and the topographic
        /// clusters setting is on.
        /// </summary>
        private static void OnZoomLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ShellWindow window = d as ShellWindow;
            double zoomLevel = (double)e.NewValue;
            if (zoomLevel >= 0.6) {
                window.m_enableItemMovement = true;
            } else if (zoomLevel < 0.6) {
                window.m_enableItemMovement = false;
            }
            if (zoomLevel != 0d && DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect) {
                window.m_metaballs.ZoomLevel = zoomLevel;
            }
        }

        /// <summary>
        /// Views are updated only when the zoom crosses 0.6 in either direction. For example, 0.5
        /// to 0.7 updates every view, while 0.7 to 0.9 updates none. If the semantic zoom task is
        /// cancelled, an OperationCanceledException is thrown between views and the remaining views
        /// keep their old level.
        /// </summary>
        private void SyncInformationEntityViewsWithZoomLevel(double newValue, double oldValue, SemanticZoomViewChangeTask semanticZoomTask) {
            List<InformationEntityViewControl> views = spaceCanvas.Children.OfType<InformationEntityViewControl>().ToList();
            bool crossesThreshold = false;
            if (oldValue < 0.6) {
                crossesThreshold = newValue >= 0.6;
            } else if (oldValue >= 0.6) {
                crossesThreshold = newValue < 0.6;
            }
            if (crossesThreshold) {
                foreach (InformationEntityViewControl view in views) {
                    semanticZoomTask.CancellationTokenSource.Token.ThrowIfCancellationRequested();
                    view.ZoomLevel = newValue;
                }
            }
        }

        /// <summary>
        /// The zoom level follows the horizontal canvas scale only. The vertical scale callback
        /// does nothing.
        /// </summary>
        private static void OnSpaceCanvasScaleXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ShellWindow window = d as ShellWindow;
            window.ZoomLevel = (double)e.NewValue;
        }

        private static void OnSpaceCanvasScaleYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        }

        /// <summary>
        /// Sorts the views by creation date, oldest first, and rebuilds the fish-eye panel on the
        /// UI thread. Each item gets a synced tooltip plus click and rename handlers. A second
        /// dispatcher call then scrolls to the bottom, so the newest views show.
        /// </summary>
        private void LoadViewsToTimeline(System.Collections.ObjectModel.ObservableCollection<WorkspaceViewItem> views, bool firstCall) {
            List<WorkspaceViewItem> viewsOrdered = views.OrderBy(v => v.DateCreated).ToList();

            Dispatcher.Invoke(new Action(() => {
                ShowWindow();
                userPinnedWorkspaceViewsFishEyePanel.Items.Clear();
                foreach (WorkspaceViewItem viewItem in viewsOrdered) {
                    WorkspaceView workspaceView = new WorkspaceView();
                    workspaceView.DataContext = viewItem;
                    WorkspaceViewTooltip tooltip = new WorkspaceViewTooltip();
                    tooltip.SyncUpWithWorkspaceViewItem(workspaceView);
                    workspaceView.ToolTip = tooltip;
                    workspaceView.WorkspaceViewItemClicked += new WorkspaceView.WorkspaceViewItemClickedEventHandler(wView_WorkspaceViewItemClicked);
                    workspaceView.WorkspaceViewItemRenamed += new WorkspaceView.WorkspaceViewItemRenamedEventHandler(wView_WorkspaceViewItemRenamed);
                    userPinnedWorkspaceViewsFishEyePanel.Items.Add(workspaceView);
                }
            }));

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                SurfaceListBoxExtensions.ScrollToBottom(userPinnedWorkspaceViewsFishEyePanel);
                searchBox.Visibility = Visibility.Visible;
                if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect) {
                    Metaballs.Visibility = Visibility.Visible;
                }
            }));
        }

        /// <summary>
        /// Both checks compare exact types, so subclasses of WorkspaceView or WorkspaceViewItem are
        /// ignored. The rename is stored through the context processor with the view's existing id,
        /// UserCreated flag and creation date.
        /// </summary>
        private void wView_WorkspaceViewItemRenamed(object sender, string newDisplayName) {
            if (sender.GetType() == typeof(WorkspaceView)) {
                WorkspaceView workspaceView = sender as WorkspaceView;
                if (workspaceView.DataContext != null && workspaceView.DataContext.GetType() == typeof(WorkspaceViewItem)) {
                    WorkspaceViewItem viewItem = workspaceView.DataContext as WorkspaceViewItem;
                    m_contextProcessor.UpdateView(viewItem.ViewId, viewItem.UserCreated, viewItem.DateCreated, newDisplayName);
                }
            }
        }

        /// <summary>
        /// Loads the collected timeline events once the timeline control reports it is ready.
        /// </summary>
        private void timeline_TimelineReady(object sender, EventArgs e) {
            timeline.ResetEvents(m_timelineEvents, false);
        }

        /// <summary>
        /// Navigates to the clicked view and also records it as the current view in the navigation
        /// service.
        /// </summary>
        private void wView_WorkspaceViewItemClicked(object sender, WorkspaceViewClickedEventArgs e) {
            NavigateTo(e.WorkspaceViewItem, true);
            UpdateCurrentViewInNavigationService(e.WorkspaceViewItem);
        }

        /// <summary>
        /// Applies a saved view to the canvas transform on the UI thread, then updates the minimap
        /// from the view's A11 and A22 corners.
        /// </summary>
        private void LoadView(WorkspaceViewItem outView, bool firstCalled) {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                Point offset = new Point(outView.OffsetX, outView.OffsetY);
                Canvas canvas = spaceCanvas;
                Matrix matrix = ((MatrixTransform)canvas.RenderTransform).Matrix;
                // Unless this is the first call, offset and scale are reset first, so the stored
                // offset becomes absolute. On the first call it is added to the existing offset.
                if (!firstCalled) {
                    matrix.OffsetX = 0d;
                    matrix.OffsetY = 0d;
                    matrix.M11 = 1d;
                    matrix.M22 = 1d;
                }
                matrix.Translate(offset.X, offset.Y);

                // Writing M11 and M22 after Translate changes the scale without moving the offset.
                // A stored zoom factor of 0 is treated as 1 and leaves m_enableItemMovement
                // unchanged.
                if (outView.ZoomFactor != 0d) {
                    matrix.M11 = outView.ZoomFactor;
                    matrix.M22 = outView.ZoomFactor;
                    if (outView.ZoomFactor >= 0.6) {
                        m_enableItemMovement = true;
                    } else if (outView.ZoomFactor < 0.6) {
                        m_enableItemMovement = false;
                    }
                } else {
                    matrix.M11 = 1d;
                    matrix.M22 = 1d;
                }

                MatrixTransform transform = (MatrixTransform)new MatrixTransform(matrix).GetAsFrozen();
                // Setting SpaceCanvasScaleX also updates ZoomLevel through its change callback, so
                // the zoom level follows the restored view.
                SpaceCanvasScaleX = matrix.M11;
                SpaceCanvasScaleY = matrix.M22;
                canvas.RenderTransform = transform;
                spaceCanvasContextualMenusLayer.RenderTransform = transform;

                StoragePoint topLeft = outView.WKT.A11;
                StoragePoint bottomRight = outView.WKT.A22;
                UpdateCurrentViewportMinimapItem(topLeft.X, bottomRight.X, topLeft.Y, bottomRight.Y);
            }));
        }
    }
}
