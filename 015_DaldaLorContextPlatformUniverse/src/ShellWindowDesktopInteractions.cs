/*
 * Handles the shell window's mouse and gesture input over the entity space. Mouse moves either
 * drag the single selected entity view, pan the space canvas, or pan by dragging over the minimap.
 * The wheel zooms about the pointer and then waits on a timer before doing the heavier viewport
 * and metaball refresh. A right click selects an entity and opens an inline menu, and the main
 * action gesture drops selected entities, linking them when dropped onto another entity. Moves
 * measure their deltas against m_lastMousePosition, which a press such as the right-button handler
 * must set first, and every pan or zoom sets one frozen matrix on both the space canvas and its
 * contextual menus layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Microsoft.Surface.Presentation.Controls;
using Microsoft.Win32;

using Blake.NUI.WPF.Gestures;

using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.Universe.Controls;
using DaldaLor.ContextPlatform.Universe.Utils;
using DaldaLor.ContextPlatform.Universe.Visualizations;

namespace DaldaLor.ContextPlatform.Universe
{
public partial class ShellWindow : Window, System.ComponentModel.INotifyPropertyChanged
{
	private void HandleMouseMove(object sender, MouseEventArgs e)
	{
		// While m_opened is set, mouse moves are ignored and useRendering is left untouched.
		if (m_opened) return;
		
		// Reset so that a state with no case leaves position at the origin.
		position = new Point(0, 0);
		
		InteractionState stateToExecute = InteractionState;
		
		switch (stateToExecute)
		{
			case InteractionState.MousePenThingMove:
				{
					// Dragging works on one entity only; with zero or several items selected,
					// nothing moves.
					if (m_selectedItems.Count == 1)
					{
						List<InformationEntityViewControl> informationViewControls = spaceCanvas.Children.OfType<InformationEntityViewControl>().Where(i => i.InformationEntity.InformationEntityId == m_selectedItems.First()).ToList();

						if (informationViewControls.Count > 0)
						{
							FrameworkElement view = informationViewControls.First();
							
							// Measured in spaceCanvas coordinates, the same space that the
							// right-button handler uses for m_lastMousePosition, so the delta is
							// in canvas units.
							position = e.GetPosition(spaceCanvas);
							
							Vector offsetFromLastPosition = position - m_lastMousePosition;
							
							Point offsetFromLastPosition2 = offsetFromLastPosition.ToPoint();
							
							ChangeCurrentInformationEntityViewPosition(view, position.X, position.Y, 0, 1, 1, offsetFromLastPosition2.X, offsetFromLastPosition2.Y, false);
							
							// Advancing the anchor makes each call pass only the movement since
							// the previous event, not the total since the press.
							m_lastMousePosition = position;
							
							if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect)
							{
								m_metaballs.Update(m_dragElement);
							}
						}
					}
					break;
				}
			case InteractionState.MousePenPanZoom:
				{
					Canvas currentTranslationLayer = this.spaceCanvas;
	
					// Measured against space, not the transformed spaceCanvas, so the delta is in
					// untransformed pixels; from last (100,100) to now (110,95), the matrix is
					// translated by (10,-5).
					position = e.GetPosition(space);
					
					Matrix currentMatrix = ((MatrixTransform)currentTranslationLayer.RenderTransform).Matrix;
					
					Vector offsetFromLastPosition = position - m_lastMousePosition;
					
					Point offsetFromLastPosition2 = offsetFromLastPosition.ToPoint();
					
					currentMatrix.Translate(offsetFromLastPosition2.X, offsetFromLastPosition2.Y);
					
					Point t = new Point(currentMatrix.OffsetX, currentMatrix.OffsetY);
					
					// Panning leaves M11 and M22 as they were; this keeps the scale properties in
					// step with whatever matrix is installed.
					SpaceCanvasScaleX = currentMatrix.M11;
					SpaceCanvasScaleY = currentMatrix.M22;
					
					// A frozen transform can be shared, so one instance drives both layers and
					// keeps the menus aligned with the canvas.
					MatrixTransform wrappedM = (MatrixTransform)new MatrixTransform(currentMatrix).GetAsFrozen();
					
					currentTranslationLayer.RenderTransform = wrappedM;
					spaceCanvasContextualMenusLayer.RenderTransform = wrappedM;
					
					if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect)
					{
						UpdateMetaballs(false);
					}
					
					m_lastMousePosition = position;
					
					break;
				}
			case InteractionState.Minimap:
				{
					// The pointer is truncated to whole pixels before it is mapped from the
					// minimap image into canvas coordinates.
					int pixelX = (int)e.GetPosition(ImageViewport).X;
					int pixelY = (int)e.GetPosition(ImageViewport).Y;
					
					Point hitPoint = this.TranslateFromImageViewportCoordinatesToSpaceCanvas(pixelX, pixelY);
					
					Canvas currentTranslationLayer = this.spaceCanvas;
					
					Matrix currentMatrix = ((MatrixTransform)currentTranslationLayer.RenderTransform).Matrix;
					
					
					// The delta is taken in canvas units between successive minimap hits, then
					// multiplied by ZoomLevel so the pan tracks the current magnification.
					Vector offsetFromLastPosition = hitPoint - m_lastMousePositionForMinimap;
					
					Point offsetFromLastPosition2 = offsetFromLastPosition.ToPoint();
					
					currentMatrix.Translate(offsetFromLastPosition2.X * ZoomLevel, offsetFromLastPosition2.Y * ZoomLevel);


					Point t = new Point(currentMatrix.OffsetX, currentMatrix.OffsetY);
					
					SpaceCanvasScaleX = currentMatrix.M11;
					SpaceCanvasScaleY = currentMatrix.M22;
					
					MatrixTransform wrappedM = (MatrixTransform)new MatrixTransform(currentMatrix).GetAsFrozen();
					
					currentTranslationLayer.RenderTransform = wrappedM;
					spaceCanvasContextualMenusLayer.RenderTransform = wrappedM;
					
					m_lastMousePositionForMinimap = hitPoint;
					
					// Records that the drag happened inside the minimap.
					lm_isManipulationInsideMinimap = true;
    
					if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect)
					{
						// The metaball overlay is hidden while the minimap drives the view, not
						// updated.
						Metaballs.Visibility = System.Windows.Visibility.Hidden;
					}
						
					break;
				}
		}

		// Set on every move that gets past the m_opened check, whichever case ran.
		useRendering = true;
	}
	
	/// <summary>
	/// The parameters come in x1, x2, y1, y2 order. Each value is divided by 100 and shifted by
	/// minX or minY; for example, x1 = 2500 with minX = 10 gives 15.
	/// </summary>
	private void UpdateCurrentViewportMinimapItem(double x1, double x2, double y1, double y2)
	{
		// Update the viewport
		m_currentViewportMinimapItem.x1 = x1 / 100.0 - minX;
		m_currentViewportMinimapItem.y1 = y1 / 100.0 - minY;
		m_currentViewportMinimapItem.x2 = x2 / 100.0 - minX;
		m_currentViewportMinimapItem.y2 = y2 / 100.0 - minY;
		
		this.useRendering = true;
	}
	
	private void UpdateCurrentViewportMinimapItem(Point offset)
	{
		// The viewport's storage rectangle is shifted by the offset; A11 and A22 are its two
		// opposite corners.
		StorageRectangle currentStorageRectangleTranslated = GetTranslatedStorageRectangleForViewportFromXYOffset(offset);
		
		StoragePoint t1 = currentStorageRectangleTranslated.A11;
		StoragePoint t2 = currentStorageRectangleTranslated.A22;

		double x1 = t1.X;
		double y1 = t1.Y;
		
		double x2 = t2.X;
		double y2 = t2.Y;
		
		// The arguments follow the overload's x1, x2, y1, y2 order, not x1, y1, x2, y2.
		this.UpdateCurrentViewportMinimapItem(x1, x2, y1, y2);
	}
	
		
	private void HandleMouseWheel(object sender, MouseWheelEventArgs e)
	{
		this.position = e.GetPosition(spaceGrid);

		Point hitMousePoint = e.GetPosition(spaceGrid);

		Canvas currentTranslationLayer = this.spaceCanvas;
		
		Matrix currentMatrix = ((MatrixTransform)currentTranslationLayer.RenderTransform).Matrix;

		currentMatrix.Transform(hitMousePoint);
		
		double mult;
		// Scrolling forward uses the configured factor and scrolling back uses its reciprocal, so
		// one step each way cancels out.
		if (e.Delta > 0)
		{
			mult = DaldaLor.ContextPlatform.Properties.Settings.Default.InertialScrollScaleFactor;
		}
		else
		{
			mult = 1.0/DaldaLor.ContextPlatform.Properties.Settings.Default.InertialScrollScaleFactor;
		}
		
		double cameraZ = this.ZoomLevel;
		
		// A step is applied only if the factor times ZoomLevel stays strictly between 0.01 and 10;
		// with factor 1.1 and ZoomLevel 5, the result is 5.5, so the step is allowed.
		if ((mult * cameraZ > 0.01) && (mult * cameraZ < 10.0))
		{
			// Above a matrix scale of 11, only factors of magnitude below 1, which shrink, are
			// applied, so further magnification is refused.
			if (currentMatrix.M11 > 11.00)
			{
			if (mult > -1 && mult < 1)
			{
				// ScaleAt about the pointer keeps the canvas point under the cursor fixed while
				// the scale changes.
				currentMatrix.ScaleAt(mult, mult, hitMousePoint.X, hitMousePoint.Y);
			}
			}
			else
			{
			currentMatrix.ScaleAt(mult, mult, hitMousePoint.X, hitMousePoint.Y);
			}
			
			SpaceCanvasScaleX = currentMatrix.M11;
			SpaceCanvasScaleY = currentMatrix.M22;
		}
		
		// The matrix is reinstalled even when no step was applied.
		MatrixTransform wrappedM = (MatrixTransform)new MatrixTransform(currentMatrix).GetAsFrozen();
		
		currentTranslationLayer.RenderTransform = wrappedM;
		spaceCanvasContextualMenusLayer.RenderTransform = wrappedM;
		
		// The handler is detached before being attached again, so repeated wheel events never
		// stack subscriptions. Restarting the timer on each notch delays the tick until the wheel
		// has been still for one interval.
		m_MultitouchpadZoomTimer.Stop();
		m_MultitouchpadZoomTimer.IsEnabled = false;
		m_MultitouchpadZoomTimer.Tick -= new EventHandler(m_MultitouchpadZoomTimer_Tick);
		
		m_MultitouchpadZoomTimer.Tick += new EventHandler(m_MultitouchpadZoomTimer_Tick);
		
		m_MultitouchpadZoomTimer.IsEnabled = true;
		m_MultitouchpadZoomTimer.Start();
		
		if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect)
		{
			UpdateMetaballs(false);
		}
	}
	
	/// <summary>
	/// Runs once after wheel input pauses. It stops and unhooks itself, does the viewport and
	/// metaball refresh with true, then rehooks the handler; the timer stays disabled until the
	/// next wheel event starts it.
	/// </summary>
	private void m_MultitouchpadZoomTimer_Tick(object sender, EventArgs e)
	{
		m_MultitouchpadZoomTimer.Stop();
		m_MultitouchpadZoomTimer.IsEnabled = false;
		// Removing with a new delegate works because delegates compare equal when they share
		// target and method.
		m_MultitouchpadZoomTimer.Tick -= new EventHandler(m_MultitouchpadZoomTimer_Tick);
		
		UpdateCurrentWorkspaceViewport(true);
		
		if (DaldaLor.ContextPlatform.Properties.Settings.Default.UseTopographicClustersEffect)
		{
			UpdateMetaballs(true);
		}
		
		m_MultitouchpadZoomTimer.Tick += new EventHandler(m_MultitouchpadZoomTimer_Tick);
    }
	
	private void ShellWindow_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
	{
		// A right click first turns off the views toggle if it is on.
		if (toggleButtonViews.IsToggled)
		{
			toggleButtonViews.SwapToggleStatus();
		}
		
		this.position = e.GetPosition(spaceCanvas);
		
		m_lastMousePosition = e.GetPosition(spaceCanvas);
		
		InformationEntity currentEntity = new InformationEntity();
		bool clickedOnEntity = false;

		DateTime CurrentDateTime = DateTime.Now;
		if (m_SurfaceView == SurfaceViews.TotalRecall)
		{
			CurrentDateTime = this.timeline.CurrentDateTime;
		}

		List<Guid> currentSelectionIds = new List<Guid>();
		// the source is the innermost element clicked: take the view on the space canvas that holds it
		FrameworkElement feTarget = FindInformationEntityViewOnSpaceCanvas(e.OriginalSource as DependencyObject) ?? e.Source as FrameworkElement;
		// Only a direct child of spaceCanvas counts as a click on an entity; anything else opens
		// the general menu.
		if (spaceCanvas.Children.Contains(feTarget))
		{
			m_dragElement = feTarget as FrameworkElement;
			
			InformationEntityViewControl currentInformationEntityViewControl = feTarget as InformationEntityViewControl;

			// The click replaces the selection with this one entity only if the context processor
			// still knows it.
			if (m_contextProcessor.Get(currentInformationEntityViewControl.InformationEntity.InformationEntityId, out currentEntity))
			{
				m_selectedItems.Clear();
				m_selectedItems.Add(currentInformationEntityViewControl.InformationEntity.InformationEntityId);
				InteractionState = InteractionState.ThingSelected;
				clickedOnEntity = true;
			}
		}

		// Existing inline menus are removed first, so only one menu is shown after each right
		// click.
		RemoveAllInlineMenus();

		if (clickedOnEntity)
		{
			ShowInlineEntityContextualMenu(position, currentEntity);
		}
		else
		{
			ShowInlineMenu(position);
		}
	}
	
	/// <summary>
	/// What the gesture does depends on InteractionState. A single selected entity is placed or
	/// moved to currentPosition, or linked if dropped on another entity. Several selected entities
	/// are shifted together by one vector.
	/// </summary>
	private void EntitiesMainActionGesture(Point currentPosition)
	{
		switch (InteractionState)
		{
			// One selected item is handled as ThingSelected and several as ThingsSelected; with
			// none, nothing happens.
			case InteractionState.TouchPanZoom:
				{
					if (m_selectedItems.Count == 1)
						goto case InteractionState.ThingSelected;
					
					if (m_selectedItems.Count <= 1)
						break;
					
					goto case InteractionState.ThingsSelected;
				}
				
			case InteractionState.ThingSelected:
				{
					if (m_selectedItems.Count != 1)
						break;
					
					List<InformationEntityViewControl> informationViewControls = spaceCanvas.Children.OfType<InformationEntityViewControl>().Where(i => i.InformationEntity.InformationEntityId == m_selectedItems.First()).ToList();

					if (informationViewControls.Count > 0)
					{
						InformationEntityViewControl view = informationViewControls.First();

						DateTime CurrentDateTime = DateTime.Now;
						
						// When the fish-eye timeline view is selected, queries use the timeline's
						// date instead of now, both here and below.
						if (timelineViewFishEyeItem.IsSelected)
						{
							CurrentDateTime = timeline.CurrentDateTime;
						}

						InformationEntity currentEntity = new InformationEntity();
						
						if (!m_contextProcessor.Get(view.InformationEntityId, out currentEntity))
						{
							break;
						}
						
						// check if I dropped in another thing
						StorageRectangle currentRectangle = this.GetTranslatedStorageRectangle(currentPosition, 10, 10);
						
						ArrayOfGuid intersectedEntities = new ArrayOfGuid();
						
						if (m_contextProcessor.GetIntersectedEntitiesBeforeDate(currentRectangle, CurrentDateTime, out intersectedEntities))
						{
							// The dragged entity itself is excluded, so only other entities can be
							// drop targets.
							List<Guid> results = intersectedEntities.Where(i => i != currentEntity.InformationEntityId).ToList();
							
							if (results.Count > 0)
							{
								Guid id = results.First();
								
								InformationEntity currentEntity2 = new InformationEntity();
								
								if (m_contextProcessor.Get(id, out currentEntity2))
								{
									if (currentEntity.InformationEntityId != currentEntity2.InformationEntityId)
									{
										ShowEntitiesLinkDialog(view, currentEntity2);
										
										// Dropping onto another entity opens the link dialog and
										// returns before the view is moved or pinned.
										return;
									}
								}
							}
							
						}
						
						var vectorIARR = view.RenderTransform.Value;
						Point currentIARRTranslateValue = new Point(vectorIARR.OffsetX, view.RenderTransform.Value.OffsetY);
						
						// The offset runs from the view's current translation to the drop point,
						// so the view ends up at currentPosition.
						Vector offsetFromLastPosition = currentPosition - currentIARRTranslateValue;
						
						ChangeCurrentInformationEntityViewPosition(view, currentIARRTranslateValue.X, currentIARRTranslateValue.Y, 0, 1, 1, offsetFromLastPosition.X, offsetFromLastPosition.Y, false);

						SaveCurrentInformationViewPosition(view);
						
						view.Visibility = System.Windows.Visibility.Visible;
						
						List<Guid> justSelected = new List<Guid>();
						justSelected.Add(view.InformationEntityId);
						PinOrUnPinSelectedThings(justSelected);
					} 
					else
					{
						// The selected entity has no view on the canvas, so its stored position is
						// loaded to place one.
						Guid selectedId = m_selectedItems.First();
						
						InformationEntity currentEntity = new InformationEntity();
						
						if (!m_contextProcessor.Get(selectedId, out currentEntity))
						{
							break;
						}
						
						DateTime CurrentDateTime = DateTime.Now;
						
						if (timelineViewFishEyeItem.IsSelected)
						{
							CurrentDateTime = timeline.CurrentDateTime;
						}
						
						StorageRectangle currentPositionStorageRectangle = new StorageRectangle();
						
						ArrayOfGuid intersectedEntities;
						
						// If either the stored position or the intersection query fails, the
						// gesture does nothing.
						if (!m_contextProcessor.GetLatestPositionBeforeDate(selectedId, CurrentDateTime, ref currentPositionStorageRectangle)
							|| !m_contextProcessor.GetIntersectedEntitiesBeforeDate(this.GetTranslatedStorageRectangle(currentPosition, 10, 10), CurrentDateTime, out intersectedEntities))
						{
							break;
						}
						
						List<Guid> results = intersectedEntities.Where(i => i != currentEntity.InformationEntityId).ToList();
						
						if (results.Count > 0)
						{
							Guid id = results.First();
							
							InformationEntity currentEntity2 = new InformationEntity();
							
							if (m_contextProcessor.Get(id, out currentEntity2))
							{
								if (currentEntity.InformationEntityId != currentEntity2.InformationEntityId)
								{
									ShowEntitiesLinkDialog(currentEntity, currentEntity2);
								}
							}
							
							// Once another entity lies under the drop point, the method returns
							// even if that entity cannot be fetched, so no view is created.
							return;
						}
						
						InformationEntityViewControl currentView = new InformationEntityViewControl();
						 
						AddInformationEntityToCanvas2D(currentEntity, currentPosition.X, currentPosition.Y, out currentView);
						 
						// The new view's position is saved together with the rectangle stored
						// before the drop.
						SaveCurrentInformationViewPosition(currentView, currentPositionStorageRectangle, true);
						
						List<Guid> justSelected = new List<Guid>();
						justSelected.Add(currentView.InformationEntityId);
						PinOrUnPinSelectedThings(justSelected);
					}
				}
				
				break;

			case InteractionState.ThingsSelected:
				if (m_selectedItems.Count > 1)
				{
					Point selectionCenter = new Point(0, 0);

					// On the first move of a selection, the reference point is the average center
					// of the members' stored positions; centers (100,100) and (300,200) give
					// (200,150). Later moves use the previous gesture point instead.
					if (m_currentSelectionMoved == false)
					{
						double cx = 0, cy = 0, count = 0;
						List<Point?> oldSelectionPositions = new List<Point?>();
						foreach (var item in m_selectedItems)
						{
							DateTime CurrentDateTime = DateTime.Now;
							if (timelineViewFishEyeItem.IsSelected)
							{
								CurrentDateTime = this.timeline.CurrentDateTime;
							}
							
							StorageRectangle currentPositionStorageRectangle = new StorageRectangle();
							
							if (m_contextProcessor.GetLatestPositionBeforeDate(item, CurrentDateTime, ref currentPositionStorageRectangle))
							{
									Rect currentRect = currentPositionStorageRectangle.ToRect();
									Point currentCenter = currentRect.GetCenter();
									
									oldSelectionPositions.Add(currentCenter);

									cx += currentCenter.X;
									cy += currentCenter.Y;

									// Only members whose stored position was found count toward
									// the average.
									count++;
							}
						}

						var avgX = cx / count;
						var avgY = cy / count;

						selectionCenter = new Point(avgX, avgY);
						
						m_currentSelectionMoved = true;
					}
					else
					{
						 selectionCenter = m_currentSelectionCenter;
					}
					
					// The current point becomes the reference for the next gesture, so each call
					// shifts the group only by the movement since the last one.
					m_currentSelectionCenter = currentPosition;
					
					// With reference (200,150) and gesture point (250,150), every member shifts by
					// (50,0).
					var vector = currentPosition - selectionCenter;
					
					List<InformationEntityViewControl> children = spaceCanvas.Children.OfType<InformationEntityViewControl>().ToList();
					
					foreach (Guid currentId in m_selectedItems)
					{
						List<InformationEntityViewControl> informationViewControls = children.Where(i => i.InformationEntity.InformationEntityId == currentId).ToList();

						if (informationViewControls.Count > 0)
						{
							InformationEntityViewControl view = informationViewControls.First();

							var vectorIARR = view.RenderTransform.Value;
							Point currentIARRTranslateValue = new Point(vectorIARR.OffsetX, view.RenderTransform.Value.OffsetY);
							ChangeCurrentInformationEntityViewPosition(view, currentIARRTranslateValue.X, currentIARRTranslateValue.Y, 0, 1, 1, vector.X, vector.Y, false);

							SaveCurrentInformationViewPosition(view);
						}
						else
						{
							
							InformationEntity currentEntity = new InformationEntity();
							
							if (m_contextProcessor.Get(currentId, out currentEntity))
							{
								DateTime CurrentDateTime = DateTime.Now;
								if (timelineViewFishEyeItem.IsSelected)
								{
									CurrentDateTime = this.timeline.CurrentDateTime;
								}
								
								StorageRectangle currentPositionStorageRectangle = new StorageRectangle();
								
								if (m_contextProcessor.GetLatestPositionBeforeDate(currentId, CurrentDateTime, ref currentPositionStorageRectangle))
								{
									
									// A member with no view is created at its stored top-left
									// corner plus the shared vector.
									var newX = currentPositionStorageRectangle.A11.X + vector.X;
									var newY = currentPositionStorageRectangle.A11.Y + vector.Y;
									
										InformationEntityViewControl view = new InformationEntityViewControl();
										
										AddInformationEntityToCanvas2D(currentEntity, newX, newY, out view);
										
										SaveCurrentInformationViewPosition(view, currentPositionStorageRectangle, true);
								}
							}
						}
					}


					// Every selected member is passed to the pin toggle, whether it was moved or
					// created.
					List<Guid> justSelected = new List<Guid>();
					justSelected.AddRange(m_selectedItems);
					PinOrUnPinSelectedThings(justSelected);
				}

				break;
		}
	}


	/// <summary>
	/// The argument is ignored; keyboard focus is always moved to the search box.
	/// </summary>
	private void UnFocusFromRTBs(object p)
	{
   		searchBox.Focus();
	}
	
	/// <summary>
	/// Hold gestures are accepted and nothing is done with them.
	/// </summary>
	private void Window_HoldGesture(object sender, GestureEventArgs e)
	{
	}
}
}
