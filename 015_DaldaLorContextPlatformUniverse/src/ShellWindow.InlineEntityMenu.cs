/*
 * Shows a single reusable EntityContextMenu over the space canvas or over the selected-items grid,
 * then routes each menu action to the window's dialogs, navigation, pinning and context-processor
 * calls. Both entry points look for a menu already in their host panel. They reuse it and reset
 * its transform, or create one, subscribe it to the handlers here and add it to the panel. The
 * handlers share the window fields m_contextProcessor, m_selectedItems and
 * m_InlineMenuAreaCenterPoint. Almost every handler ends with RemoveAllInlineMenus, so the menu
 * closes once its action has run.
 */
namespace DaldaLor.ContextPlatform.Universe {
  
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Media;
  using Microsoft.Surface;
  using Microsoft.Surface.Presentation;
  using Microsoft.Surface.Presentation.Controls;
  using Microsoft.Surface.Presentation.Input;
  using Microsoft.Win32;
  using Properties;
  using System;
  using DaldaLor.ContextPlatform.ContextProcessorService;
  using DaldaLor.ContextPlatform.Universe.Utils;
  using DaldaLor.ContextPlatform.Ontology;
  using DaldaLor.ContextPlatform.Universe.Controls;

  /// <summary>
  /// Interaction logic for ShellWindow.xaml
  /// </summary>
  public partial class ShellWindow : Window {

    /// <summary>
    /// Creates inline contextual menu for given information entity
    /// With inline menu one can:
    ///  - View and change selection mode (Only this, Similar, Linked
    ///  - Comment
    ///  - View similar
    ///  - View linked
    ///  - Add as favorite
    ///  - Like/Dislike
    ///  - Treat as a pice of text
    ///  - Treat as a picture
    ///  - Treat as a person
    ///  - Treat as a web page/link
    ///  - Treat as a book
    ///  - Zoom in
    ///  - Zoom out
    /// </summary>
    /// <param name="position"></param>
    /// <param name="entity"></param>
    /// <param name="selectedThings">List is empty if this method called, for example, on AddingThingToSpaceCompleted</param>
    private void ShowInlineEntityContextualMenu(
      Point position,
      InformationEntity entity,
      List<Guid> selectedThings,
      bool useMultipleResults) {

      // The menu is shown only while the canvas X scale is below 11; at larger scales the call
      // does nothing, and the canvas is not dimmed.
      if (SpaceCanvasScaleX < 11) {
        spaceCanvasContextualMenusLayer.Visibility = System.Windows.Visibility.Visible;

        // A fresh menu is built even when one will be reused, because its RenderTransform supplies
        // the starting matrix m.
        EntityContextMenu inlineMenu = new EntityContextMenu();
        Matrix m = ((MatrixTransform) inlineMenu.RenderTransform).Matrix;

        // At most one menu is wanted in this layer. Reusing the first existing one means its event
        // handlers, attached only when it was created, are not subscribed a second time.
        var allInlineMenus = spaceCanvasContextualMenusLayer.Children.OfType<EntityContextMenu>().ToList();
        if (allInlineMenus.Count() > 0) {
          inlineMenu = allInlineMenus.First();
          inlineMenu.Visibility = System.Windows.Visibility.Visible;

          // When reusing, the offsets and diagonal scale of m are reset so the translation and
          // scaling below start from identity rather than piling onto earlier values.
          m.OffsetX = 0;
          m.OffsetY = 0;
          m.M11 = 1;
          m.M22 = 1;
        } else {

          // Handlers are attached only once, when the menu is created; the reuse path above relies
          // on this to avoid duplicate invocations.
          inlineMenu.RateClicked += contextualMenu_RateClicked;
          inlineMenu.DiscoverLinkedClicked += contextualMenu_DiscoverLinkedClicked;
          inlineMenu.DiscoverRelatedClicked += contextualMenu_DiscoverRelatedClicked;
          inlineMenu.CommentClicked += contextualMenu_CommentClicked;
          inlineMenu.ForgetClicked += contextualMenu_ForgetClicked;
          inlineMenu.TreatAsBookClicked += contextualMenu_TreatAsBookClicked;
          inlineMenu.EntityContextMenuClosed += contextualMenu_EntityContextMenuClosed;
          inlineMenu.OpenClicked += contextualMenu_OpenClicked;
          inlineMenu.TreatAsPersonClicked += contextualMenu_TreatAsPersonClicked;
          inlineMenu.ShowTagsClicked += contextualMenu_ShowTagsClicked;
          inlineMenu.PinClicked += contextualMenu_PinClicked;
          inlineMenu.CopyClicked += contextualMenu_CopyClicked;
          inlineMenu.CutClicked += contextualMenu_CutClicked;
          inlineMenu.LinkToThingInClipboardClicked += contextualMenu_LinkToThingInClipboardClicked;
          inlineMenu.ShareClicked += contextualMenu_ShareClicked;
          inlineMenu.NavigateToClicked += contextualMenu_NavigateToClicked;

          // create and add information entity view control as ui element
          spaceCanvasContextualMenusLayer.Children.Add(inlineMenu);
        }

        // call SyncUpEntity to make sure menu has updated properties
        inlineMenu.SyncUpWithEntity(entity, m_contextProcessor, new List<Guid>(), false);

        // position the inline menu 
        double contentMouseX = position.Y;
        // The names are swapped: contentMouseX holds position.Y and contentMouseY holds
        // position.X. Translate below therefore moves the menu by (position.X, position.Y). For
        // example, position (200, 150) gives Translate(200, 150).
        double contentMouseY = position.X;
        
        // Stores the click point for the share handlers, which pass it to ShowShareThingsDialog;
        // the swapped names cancel out, so the centre point equals position.
        m_InlineMenuAreaCenterPoint.X = contentMouseY;
        m_InlineMenuAreaCenterPoint.Y = contentMouseX;
        
        // Places the menu's origin at the click point within the contextual menus layer.
        m.Translate(contentMouseY, contentMouseX);

        // Scales the menu by the inverse of the canvas scale about the click point. At scale 2 the
        // menu is drawn at half size, and the point at position stays fixed.
        m.ScaleAt(1 / SpaceCanvasScaleX, 1 / SpaceCanvasScaleY, position.X, position.Y);

        // The matrix is wrapped in a frozen MatrixTransform, so it is read-only and cannot be
        // changed in place; a later show assigns a new one.
        inlineMenu.RenderTransform = (MatrixTransform)new MatrixTransform(m).GetAsFrozen();

        // Dim the space canvas
        spaceCanvas.Opacity = 0.5;

        // Open the contextual menu
        // We need to pass the control visibilities to be shown, depending on what kind of element the menu is for
        inlineMenu.Open(Settings.Default.EnableSharing, Settings.Default.UsePinnedThingsBoard);

        // Records a 260 by 260 square centred on the click point. For example, position (400, 300)
        // gives Rect(270, 170, 260, 260).
        m_DoNotCloseInlineMenuArea = new Rect(position.X - 130, position.Y - 130, 260, 260);        
      }
    }

    /// <summary>
    /// Opens the link dialog for the two entities without closing the inline menus, unlike the
    /// other handlers here.
    /// </summary>
    private void contextualMenu_LinkToThingInClipboardClicked(EntityContextMenu sender, InformationEntity entity1, InformationEntity entity2) {
      ShowEntitiesLinkDialog(entity1, entity2);
    }

    /// <summary>
    /// Navigates to the entity first, then removes the menus.
    /// </summary>
    private void contextualMenu_NavigateToClicked(EntityContextMenu sender, InformationEntity entity) {
      NavigateTo(entity);
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Pins or unpins the menu's selected things, or only the menu's own entity when that selection
    /// is empty.
    /// </summary>
    private void contextualMenu_PinClicked(EntityContextMenu sender, InformationEntity entity) {
      List<Guid> guids = new List<Guid>();
      // The list created on the previous line is replaced here; if SelectedThings has 3 ids those
      // 3 are used, and with 0 the single entity id is used.
      guids = sender.SelectedThings.Count > 0 ? sender.SelectedThings : new List<Guid>() { entity.InformationEntityId };
      PinOrUnPinSelectedThings(guids);
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// DoubleClickDetected
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void siv_DoubleClickDetected(SelectedItemsVisualization sender, InputDevice e) {

      // get selected things
      ObservableCollection<Guid> selectedThings = sender.SelectedThings;

      // A double click with exactly one selected thing opens the menu for that thing; more than
      // one uses the branch below; an empty selection does nothing.
      if (selectedThings.Count == 1) {

        InformationEntity entity = new InformationEntity();

        // If the context processor cannot find the id, no menu is shown.
        if (m_contextProcessor.Get(selectedThings.First(), out entity)) {

          // A touch double click is located by its touch point, and any other device by the mouse
          // position, both relative to the selected-items grid.
          Point contentMouse = e is TouchDevice ? ((TouchDevice)e).GetTouchPoint(contextualMenusSelectedItemsGrid).Position : Mouse.GetPosition(contextualMenusSelectedItemsGrid);

          EntityContextMenu inlineMenu = new EntityContextMenu();

          Matrix m = ((MatrixTransform) inlineMenu.RenderTransform).Matrix;

          // Same reuse rule as the space canvas path, but the search is in the selected-items
          // grid, so each host keeps its own menu.
          var allInlineMenus = contextualMenusSelectedItemsGrid.Children.OfType<EntityContextMenu>().ToList();
          if (allInlineMenus.Count() > 0) {
            inlineMenu = allInlineMenus.First();
            inlineMenu.Visibility = System.Windows.Visibility.Visible;

            // Resets the matrix taken from the fresh menu so the new translation is absolute.
            m.OffsetX = 0;
            m.OffsetY = 0;
            m.M11 = 1;
            m.M22 = 1;
          } else {

            // This list also subscribes NavigateToSelectedThingsClicked, which the space canvas
            // menu does not.
            inlineMenu.RateClicked += contextualMenu_RateClicked;
            inlineMenu.DiscoverLinkedClicked += contextualMenu_DiscoverLinkedClicked;
            inlineMenu.DiscoverRelatedClicked += contextualMenu_DiscoverRelatedClicked;
            inlineMenu.CommentClicked += contextualMenu_CommentClicked;
            inlineMenu.ForgetClicked += contextualMenu_ForgetClicked;
            inlineMenu.TreatAsBookClicked += contextualMenu_TreatAsBookClicked;
            inlineMenu.EntityContextMenuClosed += contextualMenu_EntityContextMenuClosed;
            inlineMenu.OpenClicked += contextualMenu_OpenClicked;
            inlineMenu.TreatAsPersonClicked += contextualMenu_TreatAsPersonClicked;
            inlineMenu.ShareClicked += contextualMenu_ShareClicked;
            inlineMenu.PinClicked += contextualMenu_PinClicked;
            inlineMenu.NavigateToClicked += contextualMenu_NavigateToClicked;
            inlineMenu.NavigateToSelectedThingsClicked += contextualMenu_NavigateToSelectedThingsClicked;
            inlineMenu.CopyClicked += contextualMenu_CopyClicked;
            inlineMenu.CutClicked += contextualMenu_CutClicked;
            inlineMenu.ShowTagsClicked += contextualMenu_ShowTagsClicked;
            inlineMenu.LinkToThingInClipboardClicked += contextualMenu_LinkToThingInClipboardClicked;

            // create and add information entity view control as ui element
            contextualMenusSelectedItemsGrid.Children.Add(inlineMenu);
          }

          // Marks the menu as opened from the selected-items view. The Share, Open, ShowTags,
          // Comment and DiscoverRelated/Linked handlers check this flag and skip their pin or
          // unpin step when it is set.
          inlineMenu.SentFromSelectedItemsVisualization = true;
          // The menu's selection is cleared before syncing, so ids from an earlier use do not stay
          // in it.
          inlineMenu.SelectedThings.Clear();
          // call SyncUpEntity to make sure menu has updated properties
          inlineMenu.SyncUpWithEntity(entity,
                                      m_contextProcessor,
                                      sender.SelectedThings.ToList(),
                                      true);

          // position the inline menu 
          double contentMouseX = contentMouse.Y;
          // As above, the swapped names cancel out and the menu is translated by (contentMouse.X,
          // contentMouse.Y).
          double contentMouseY = contentMouse.X;

          // Unlike the canvas path there is no inverse scaling, so the menu keeps its own size in
          // the grid.
          m.Translate(contentMouseY, contentMouseX);

          inlineMenu.RenderTransform = (MatrixTransform)new MatrixTransform(m).GetAsFrozen();

          contextualMenusSelectedItemsGrid.Visibility = System.Windows.Visibility.Visible;

          // Left and top alignment make the translation an offset from the grid's top-left corner,
          // so the menu's origin lands at the pointer.
          inlineMenu.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
          inlineMenu.VerticalAlignment = System.Windows.VerticalAlignment.Top;
          // Open the contextual menu
          // We need to pass the control visibilities to be shown, depending on what kind of element the menu is for
          inlineMenu.Open(Settings.Default.EnableSharing, Settings.Default.UsePinnedThingsBoard);
        }
      } else if (selectedThings.Count > 1) {

        // For a multi-selection the menu syncs to an entity loaded from the window's
        // m_selectedItems, not from the sender's collection.
        InformationEntity entity = new InformationEntity();

        // This branch always uses the mouse position, even for a touch double click.
        Point contentMouse = Mouse.GetPosition(contextualMenusSelectedItemsGrid);

        EntityContextMenu inlineMenu = new EntityContextMenu();

        Matrix m = ((MatrixTransform) inlineMenu.RenderTransform).Matrix;

        var allInlineMenus = contextualMenusSelectedItemsGrid.Children.OfType<EntityContextMenu>().ToList();
        // Same find-or-create step as the single-thing branch, using the same grid.
        if (allInlineMenus.Count > 0) {
          inlineMenu = allInlineMenus.First();
          inlineMenu.Visibility = System.Windows.Visibility.Visible;

          // Resets the reused matrix before it is translated below.
          m.OffsetX = 0;
          m.OffsetY = 0;
          m.M11 = 1;
          m.M22 = 1;
        } else {

          // Same handler set as the single-thing branch, attached only on creation.
          inlineMenu.RateClicked += contextualMenu_RateClicked;
          inlineMenu.DiscoverLinkedClicked += contextualMenu_DiscoverLinkedClicked;
          inlineMenu.DiscoverRelatedClicked += contextualMenu_DiscoverRelatedClicked;
          inlineMenu.CommentClicked += contextualMenu_CommentClicked;
          inlineMenu.ForgetClicked += contextualMenu_ForgetClicked;
          inlineMenu.TreatAsBookClicked += contextualMenu_TreatAsBookClicked;
          inlineMenu.EntityContextMenuClosed += contextualMenu_EntityContextMenuClosed;
          inlineMenu.OpenClicked += contextualMenu_OpenClicked;
          inlineMenu.TreatAsPersonClicked += contextualMenu_TreatAsPersonClicked;
          inlineMenu.ShareClicked += contextualMenu_ShareClicked;
          inlineMenu.PinClicked += contextualMenu_PinClicked;
          inlineMenu.NavigateToClicked += contextualMenu_NavigateToClicked;
          inlineMenu.NavigateToSelectedThingsClicked += contextualMenu_NavigateToSelectedThingsClicked;
          inlineMenu.CopyClicked += contextualMenu_CopyClicked;
          inlineMenu.CutClicked += contextualMenu_CutClicked;
          inlineMenu.ShowTagsClicked += contextualMenu_ShowTagsClicked;
          inlineMenu.LinkToThingInClipboardClicked += contextualMenu_LinkToThingInClipboardClicked;

          // create and add information entity view control as ui element
          contextualMenusSelectedItemsGrid.Children.Add(inlineMenu);
        }

        // If the lookup fails, the menu is still positioned and opened but is not synced and keeps
        // its previous Center.
        if (m_contextProcessor.Get(m_selectedItems.First(), out entity)) {
          inlineMenu.SelectedThings.Clear();
          // call SyncUpEntity to make sure menu has updated properties
          inlineMenu.SyncUpWithEntity(entity,
                                      m_contextProcessor,
                                      sender.SelectedThings.ToList(),
                                      true);

          // Copies the visualization's centre so NavigateToSelectedThingsClicked can navigate to
          // that point.
          inlineMenu.Center = sender.Center;
        }

        // position the inline menu 
        double contentMouseX = contentMouse.Y - 132;
        // The menu is shifted up and left of the pointer by fixed amounts. For example, mouse
        // (500, 400) gives Translate(180, 268).
        double contentMouseY = contentMouse.X - 320;

        // No inverse scaling here either; only the fixed offset is applied.
        m.Translate(contentMouseY, contentMouseX);

        inlineMenu.RenderTransform = (MatrixTransform)new MatrixTransform(m).GetAsFrozen();

        // The grid is made visible before the menu opens so the menu is actually shown.
        contextualMenusSelectedItemsGrid.Visibility = System.Windows.Visibility.Visible;

        // Open the contextual menu
        inlineMenu.Open(Settings.Default.EnableSharing, Settings.Default.UsePinnedThingsBoard);
      }
    }

    /// <summary>
    /// Navigates to the centre point received from the menu, which was taken from the selection
    /// visualization, then removes the menus.
    /// </summary>
    private void contextualMenu_NavigateToSelectedThingsClicked(EntityContextMenu sender, Point centerPoint) {
      NavigateTo(centerPoint);
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Builds the list of entities to share and opens the modal share dialog.
    /// </summary>
    private void contextualMenu_ShareClicked(EntityContextMenu sender, InformationEntity arg) {
      List<InformationEntity> selectedEntities = new List<InformationEntity>();

      // if called from Selected things toolbar
      List<Guid> selectedThings = new List<Guid>();
      // A non-empty menu selection means the menu came from the selected-items toolbar; otherwise
      // the window's current selection is used.
      if (sender.SelectedThings.Count > 0) {
        selectedThings.AddRange(sender.SelectedThings);
      } else {
        // if called from individual object toolbar
        selectedThings.AddRange(m_selectedItems.ToList());
      }

      // Ids that the context processor cannot resolve are skipped, so the dialog may receive fewer
      // entities than ids, or none.
      foreach (var selectedThing in selectedThings) {
        InformationEntity informationEntity = new InformationEntity();
        if (m_contextProcessor.Get(selectedThing, out informationEntity)) {
          selectedEntities.Add(informationEntity);
        }
      }

      // Menus not opened from the selected-items view call PinOrUnPinSelectedThings with an empty
      // list before the dialog opens.
      if (!sender.SentFromSelectedItemsVisualization) {
        PinOrUnPinSelectedThings(new List<Guid>());
      }

      // ShowDialog blocks, so the menus are removed only after the share dialog closes.
      ShowShareThingsDialog(selectedEntities, m_InlineMenuAreaCenterPoint);
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Menu-item click that shares the window's current selection through ShareGivenThings.
    /// </summary>
    private void shareSelectedThingsMenuItem_Click_1(object sender, RoutedEventArgs e) {
      // if called from individual object toolbar
      ShareGivenThings(m_selectedItems);
    }

    /// <summary>
    /// Same lookup-and-skip loop as the share handler, but with no pin step, then the modal dialog
    /// and menu removal.
    /// </summary>
    private void ShareGivenThings(ObservableCollection<Guid> things) {
      List<InformationEntity> selectedEntities = new List<InformationEntity>();

      foreach (var selectedThing in things) {
        InformationEntity informationEntity = new InformationEntity();
        if (m_contextProcessor.Get(selectedThing, out informationEntity)) {
          selectedEntities.Add(informationEntity);
        }
      }
      ShowShareThingsDialog(selectedEntities, m_InlineMenuAreaCenterPoint);
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// entities share menu
    /// </summary>
    /// <param name="entities"></param>
    private void ShowShareThingsDialog(List<InformationEntity> entities, Point m_InlineMenuAreaCenterPoint) {
      // Opens a modal share dialog filled with the given entities and the context processor.
      EntitiesShareDialog entitiesShareDialog = new EntitiesShareDialog();
      entitiesShareDialog.SetDialogValues(entities, m_contextProcessor);
      // The dialog opens centred on its owner window; the point argument plays no part in placing
      // it.
      entitiesShareDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      entitiesShareDialog.ShowDialog();
    }

    /// <summary>
    /// The parameter named sender is the entity itself. The drawer is shown or updated only if
    /// TreatAs succeeds, but the menus are removed either way.
    /// </summary>
    private void contextualMenu_TreatAsPersonClicked(InformationEntity sender) {
      if (m_contextProcessor.TreatAs(sender.InformationEntityId, Ontology.Constants.Meanings.Person)) {
        ShowOrUpdateDrawer(sender);
      }
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Opens the entity by sending a double click to the first view control on the space canvas
    /// with the same id.
    /// </summary>
    private void contextualMenu_OpenClicked(EntityContextMenu sender, InformationEntity firstEntity) {
      // we need just the first one to call its click event        
      var informationEntityViewControls = spaceCanvas.Children.OfType<InformationEntityViewControl>().
      Where(i => i.InformationEntity.InformationEntityId == firstEntity.InformationEntityId).ToList();
      // If no view control matches, nothing is opened, but the pin step and menu removal still
      // run.
      if (informationEntityViewControls.Count > 0) {
        InformationEntityViewControl item = informationEntityViewControls.First();
        item.GotDoubleClick();
      }
      // The pin or unpin step runs only for menus not opened from the selected-items view, using
      // the menu's selection list as it is.
      if (!sender.SentFromSelectedItemsVisualization) {
        List<Guid> guids = new List<Guid>();
        guids = sender.SelectedThings;
        PinOrUnPinSelectedThings(guids);
      }
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Closing the menu by its own close event removes all inline menus.
    /// </summary>
    private void contextualMenu_EntityContextMenuClosed(object sender) {
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Same pattern as TreatAsPerson, with the Book meaning.
    /// </summary>
    private void contextualMenu_TreatAsBookClicked(InformationEntity sender) {
      if (m_contextProcessor.TreatAs(sender.InformationEntityId, Ontology.Constants.Meanings.Book)) {
        ShowOrUpdateDrawer(sender);
      }
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Opens the properties dialog on its info panel, then applies the same pin step as the Open
    /// handler.
    /// </summary>
    private void contextualMenu_ShowTagsClicked(EntityContextMenu sender, InformationEntity entity) {
      ShowInformationEntityPropertiesDialog(entity, InfoPanelMode.InfoPanel);
      if (!sender.SentFromSelectedItemsVisualization) {
        List<Guid> guids = new List<Guid>();
        guids = sender.SelectedThings;
        PinOrUnPinSelectedThings(guids);
      }
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Same as ShowTags but opens the comments panel.
    /// </summary>
    private void contextualMenu_CommentClicked(EntityContextMenu sender, InformationEntity firstEntity) {
      ShowInformationEntityPropertiesDialog(firstEntity, InfoPanelMode.Comments);
      if (!sender.SentFromSelectedItemsVisualization) {
        List<Guid> guids = new List<Guid>();
        guids = sender.SelectedThings;
        PinOrUnPinSelectedThings(guids);
      }
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Same pattern, opening the similar-things panel.
    /// </summary>
    private void contextualMenu_DiscoverRelatedClicked(EntityContextMenu sender, InformationEntity firstEntity) {
      ShowInformationEntityPropertiesDialog(firstEntity, InfoPanelMode.Similar);
      if (!sender.SentFromSelectedItemsVisualization) {
        List<Guid> guids = new List<Guid>();
        guids = sender.SelectedThings;
        PinOrUnPinSelectedThings(guids);
      }
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Same pattern, opening the linked-things panel.
    /// </summary>
    private void contextualMenu_DiscoverLinkedClicked(EntityContextMenu sender, InformationEntity firstEntity) {
      ShowInformationEntityPropertiesDialog(firstEntity, InfoPanelMode.Linked);
      if (!sender.SentFromSelectedItemsVisualization) {
        List<Guid> guids = new List<Guid>();
        guids = sender.SelectedThings;
        PinOrUnPinSelectedThings(guids);
      }
      RemoveAllInlineMenus();
    }

    /// <summary>
    /// Toggles the star sticker in the context processor, then refreshes the on-canvas view so it
    /// matches the stored state.
    /// </summary>
    private void contextualMenu_RateClicked(InformationEntity sender) {
      m_contextProcessor.ToggleStarSticker(sender.InformationEntityId);

      // Finds the matching view controls so only the first one is refreshed below.
      var informationEntityViewControls = spaceCanvas.Children.OfType<InformationEntityViewControl>().
      Where(i => i.InformationEntity.InformationEntityId == sender.InformationEntityId).ToList();

      // the star is a triple: show the thing's triples as they are stored now
      ObservableCollection<StorageTriple> triples;
      // The refresh happens only when a view exists, GetTriples succeeds and it returns a non-null
      // collection; otherwise the view keeps its old triples.
      if (informationEntityViewControls.Count > 0 && m_contextProcessor.GetTriples(sender.InformationEntityId, out triples) && triples != null) {
        InformationEntityViewControl item = informationEntityViewControls.First();
        // Replacing the triples before UpdateInformationEntityView lets the redraw show the
        // toggled star.
        item.InformationEntity.Triples = triples;
        item.UpdateInformationEntityView();
      }
      // The drawer is shown or updated even when no view control was refreshed.
      ShowOrUpdateDrawer(sender);
      RemoveAllInlineMenus();
    }

  }




}
