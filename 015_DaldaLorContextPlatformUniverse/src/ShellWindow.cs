/*
 * Handles the inline add-information menu and the actions it and the entity context menu trigger
 * on the 2D space canvas. ShowInlineMenu stores the touched point in m_InlineMenuAreaCenterPoint,
 * and the menu handlers read that field to place pasted items, topics, tasks, web pages, blank
 * office documents and screen captures, several of them closing the inline menus afterwards. Copy
 * and cut put the selection on the clipboard in a custom format holding the entity ids and that
 * point as an offset, which paste uses to rebuild the relative layout. It also toggles the top bar
 * and shuts the process down after cancelling background tasks. Highlight work is scheduled
 * through HighlightTask objects guarded by m_syncHighlightTasksLock, and each new request cancels
 * the earlier ones.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Surface;
using Microsoft.Surface.Presentation.Controls;
using Microsoft.Surface.Presentation.Input;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.Helpers;
using DaldaLor.ContextPlatform.Ontology;
using DaldaLor.ContextPlatform.Universe.Controls;
using DaldaLor.ContextPlatform.Universe.Utils;
using TimelineLibrary;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Text;
using System.Windows.Media;
using iwantedue.Windows.Forms;
using System.IO;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using DaldaLor.ContextPlatform.Universe.ScreenCapturing;
using Blake.NUI.WPF.Gestures;

#endregion

namespace DaldaLor.ContextPlatform.Universe
{
    public partial class ShellWindow : INotifyPropertyChanged
    {
        /// <summary>
        /// Shows the add-information inline menu at a canvas point. It reuses the menu instance
        /// already kept in the contextual-menus layer, or creates and wires one on first use. The
        /// point is stored in m_InlineMenuAreaCenterPoint, which the menu's click handlers below
        /// read as their placement point. Nothing at all happens while SpaceCanvasScaleX is 11 or
        /// more.
        /// </summary>
        private void ShowInlineMenu(Point position)
        {
            Debug.WriteLine("Preparing to render the Inline Menu at " + DateTime.Now);

            if (this.SpaceCanvasScaleX < 11)
            {
                this.spaceCanvasContextualMenusLayer.Visibility = Visibility.Visible;

                InlineMenuAddInformationEntities menuAddInformationEntities = new InlineMenuAddInformationEntities();
                // Matrix is a struct, so this is a copy taken from a fresh instance's transform.
                // It serves as the starting matrix in both branches. When an existing menu is
                // reused, the copy is reset below to unit scale and zero offset, so an earlier
                // placement does not add up with the new one.
                var transform = ((MatrixTransform)menuAddInformationEntities.RenderTransform).Matrix;

                // An existing menu is shown again instead of adding another. Its event handlers
                // are attached only in the else branch, when the menu is first created, so each
                // click raises its handler once.
                var existingAddInformationEntities = this.spaceCanvasContextualMenusLayer.Children.OfType<InlineMenuAddInformationEntities>().ToList();
                if (existingAddInformationEntities.Count() > 0)
                {
                    menuAddInformationEntities = existingAddInformationEntities.First();
                    menuAddInformationEntities.Visibility = Visibility.Visible;
                    transform.OffsetX = 0;
                    transform.OffsetY = 0;
                    transform.M11 = 1;
                    transform.M22 = 1;
                }
                else
                {
                    menuAddInformationEntities.InlineMenuClosed += this.control_InlineMenuClosed;
                    menuAddInformationEntities.AddExistingItemClicked += this.control_AddExistingItemClicked;
                    menuAddInformationEntities.AddTopicClicked += this.control_AddTopicClicked;
                    menuAddInformationEntities.AddWebPageClicked += this.control_AddWebPageClicked;
                    menuAddInformationEntities.AddNewTask += this.control_AddNewTask;
                    menuAddInformationEntities.PinClicked += this.control_PinClicked;
                    menuAddInformationEntities.PasteClicked += this.control_PasteClicked;
                    menuAddInformationEntities.LassoSelectionEnabled += this.control_LassoSelectionEnabled;
                    menuAddInformationEntities.CapturePhotoClicked += this.control_CapturePhotoClicked;
                    menuAddInformationEntities.CreateNewDocumentClicked += control_CreateNewDocumentClicked;
                    this.spaceCanvasContextualMenusLayer.Children.Add(menuAddInformationEntities);
                }

                // x receives position.Y and y receives position.X, and both are swapped back where
                // they are used. The stored centre point and the translation therefore both equal
                // position itself: position (500, 300) stores (500, 300) and translates by (500,
                // 300).
                var x = position.Y;
                var y = position.X;
                this.m_InlineMenuAreaCenterPoint.X = y;
                this.m_InlineMenuAreaCenterPoint.Y = x;

                transform.Translate(y, x);
                // Scaling by the inverse of the canvas zoom, around the same point, keeps the menu
                // at a constant on-screen size. At scale 2 the menu is drawn at 0.5 in canvas
                // units, so it still appears at its natural size, anchored at position.
                transform.ScaleAt(1 / this.SpaceCanvasScaleX, 1 / this.SpaceCanvasScaleY, position.X, position.Y);
                // A new frozen MatrixTransform replaces the render transform; the existing
                // transform is not modified.
                menuAddInformationEntities.RenderTransform = new MatrixTransform(transform).GetAsFrozen() as MatrixTransform;

                Debug.WriteLine("Rendering done. Started opening the Inline Menu at " + DateTime.Now);
                // After Open, a 260 by 44 rectangle centred on position is stored as the area that
                // keeps the menu open. For position (500, 300) it spans x 370 to 630 and y 278 to
                // 322.
                menuAddInformationEntities.Open();

                //use rect to persist menu
                this.m_DoNotCloseInlineMenuArea = new Rect(position.X - (260 / 2), position.Y - (44 / 2), 260, 44);
            }
        }

        /// <summary>
        /// Pastes at the inline-menu point from one source, taken in priority order. The custom
        /// format carrying entity ids comes first, then virtual files described by
        /// FileGroupDescriptorW, then a plain file drop list. Only the first source present is
        /// used.
        /// </summary>
        private void control_PasteClicked(object sender)
        {
            var position = this.m_InlineMenuAreaCenterPoint;
            List<string> fileList = new List<string>();
            IDataObject iData = System.Windows.Clipboard.GetDataObject();
            string[] formats = iData.GetFormats();

            if (formats.Contains(Constants.ClipboardItemsDataFormat)) // list of entity guids (clipboard action)
            {
                Point scenePosition;

                // If the custom object read back is null, the whole branch is skipped without
                // falling back to the other clipboard sources.
                var callavioDataObject = (DalviRiaDataObject)iData.GetData(Constants.ClipboardItemsDataFormat);
                if (callavioDataObject != null)
                {
                    var entitiesIds = callavioDataObject.EntitiesIds;
                    var copiedOffset = callavioDataObject.OriginalOffset;
                    scenePosition = position;

                    if (callavioDataObject.Action == ClipboardAction.CopiedItems)
                    {
                        // A single copied entity is placed exactly at the menu point, ignoring the
                        // stored offset, and the method returns.
                        if (entitiesIds.Count == 1)
                        {
                            var entityId = entitiesIds.FirstOrDefault();

                            InformationEntity originalEntity, newEntity = null;
                            position = PlaceCopiedEntityAtNewPosition(position, entityId, out originalEntity, out newEntity);

                            return;
                        }

                        foreach (Guid entityId in entitiesIds)
                        {
                            InformationEntity informationEntity = null;
                            // Ids that the context processor cannot resolve are skipped.
                            if (this.m_contextProcessor.Get(entityId, out informationEntity))
                            {
                                var currentDateTime = DateTime.Now;
                                // With the timeline view selected, positions are looked up as of
                                // the timeline's current date instead of now, so the pasted layout
                                // follows the time the timeline shows.
                                if (this.timelineViewFishEyeItem.IsSelected)
                                {
                                    currentDateTime = this.timeline.CurrentDateTime;
                                }
                                StorageRectangle position2d = null;
                                // Entities with no recorded position before that date are skipped
                                // without any message.
                                if (this.m_contextProcessor.GetLatestPositionBeforeDate(entityId, currentDateTime, ref position2d))
                                {
                                    var itemPosition = position2d.A11.ToPoint();
                                    // The pasted point is the paste point minus copy offset plus
                                    // the original item position. For an offset of (100, 100), an
                                    // item at (150, 120) and a paste at (400, 300), the distance
                                    // is (-50, -20) and the copy lands at (450, 320), so spacing
                                    // between items is kept.
                                    var imageDistance = copiedOffset - itemPosition;
                                    var restoredImagePosition = scenePosition - imageDistance;

                                    InformationEntity newEntity = null;
                                    position = PlaceCopiedEntityAtNewPosition(restoredImagePosition, entityId, out informationEntity, out newEntity);
                                }
                            }
                        }
                    }
                    else if (callavioDataObject.Action == ClipboardAction.CutItems)
                    {
                        // Cut items are not duplicated: the paste point goes to
                        // EntitiesMainActionGesture, and this method leaves the clipboard as it
                        // is.
                        this.EntitiesMainActionGesture(position);
                        return;
                    }
                }
            }
            else if (System.Windows.Clipboard.GetData("FileGroupDescriptorW") != null)
            {
                //outlook message/mail/task
                OutlookDataObject dataObject = new OutlookDataObject(System.Windows.Forms.Clipboard.GetDataObject());

                //No support for ANSI anymore#
                string[] fileNames = (string[])dataObject.GetData("FileGroupDescriptorW");
                // FileContents streams are paired with the descriptor names by index.
                MemoryStream[] fileStreamContents = (MemoryStream[])dataObject.GetData("FileContents");

                // GetTempPath returns a path ending in a directory separator, so plain
                // concatenation below forms a path inside the temp folder.
                string mytempdir = System.IO.Path.GetTempPath();
                for (int fileIndex = 0; fileIndex < fileNames.Length; fileIndex++)
                {
                    // GetFileName keeps only the last path segment, so each file is written
                    // directly into the temp folder. Names that come out empty, "." or ".." are
                    // skipped.
                    string fileName = System.IO.Path.GetFileName(fileNames[fileIndex]);
                    MemoryStream fileStream = fileStreamContents[fileIndex];
                    if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                    {
                        continue;
                    }

                    string fullFilename = mytempdir + fileName;
                    // File.Create overwrites an existing file with the same name. Two descriptors
                    // sharing one name therefore leave only the later contents on disk, while both
                    // entries are added to fileList.
                    System.IO.FileStream outputStream = System.IO.File.Create(fullFilename);
                    fileStream.WriteTo(outputStream);
                    outputStream.Close();

                    fileList.Add(fullFilename);
                }

                // AddFiles runs only when at least one file was written.
                if (fileList.Count > 0)
                {
                    AddFiles(position, fileList);
                }
            }
            else if (System.Windows.Clipboard.ContainsFileDropList())
            {
                // These are real file paths and are passed on as they are; no temporary copy is
                // made.
                System.Collections.Specialized.StringCollection fileCollection = System.Windows.Clipboard.GetFileDropList();
                foreach (var item in fileCollection)
                {
                    fileList.Add(item);
                }
                AddFiles(position, fileList);
            }
        }



        /// <summary>
        /// Copies one stored entity, places the copy on the 2D canvas at position and persists that
        /// view position. Get must succeed before Copy is tried, and if either fails nothing is
        /// added. The given position is returned unchanged.
        /// </summary>
        private Point PlaceCopiedEntityAtNewPosition(Point position, Guid originalId, out InformationEntity original, out InformationEntity copy)
        {
            original = null; copy = null;
            //retrieve original was fractionated into 2 operations because we need to get the provider
            if (this.m_contextProcessor.Get(originalId, out original) && this.m_contextProcessor.Copy(original, out copy))
            {
                // This control is replaced by the out argument of AddInformationEntityToCanvas2D,
                // so the saved position belongs to the control the canvas actually holds.
                InformationEntityViewControl entityControl = new InformationEntityViewControl();
                AddInformationEntityToCanvas2D(copy, position.X, position.Y, out entityControl);
                SaveCurrentInformationViewPosition(entityControl);
            }
            return position;
        }

        /// <summary>
        /// Copy records the inline-menu point as the original offset, which a later multi-item
        /// paste subtracts to keep the relative layout.
        /// </summary>
        private void contextualMenu_CopyClicked(EntityContextMenu sender, InformationEntity entitySender)
        {
            var position = this.m_InlineMenuAreaCenterPoint;
            this.PutToClipboard(Constants.Actions.Copied, position);
        }

        /// <summary>
        /// Puts the current selection on the clipboard in up to three representations at once. The
        /// custom format carries the action, the ids and the offset. Text is built from topics,
        /// tasks and web pages, and a file drop list from other entities' data. Other applications
        /// can read the text and files, while paste in this window reads the ids.
        /// </summary>
        private void PutToClipboard(string action, Point position)
        {

            StringBuilder textDataInside = new StringBuilder();
            StringCollection fileDataInside = new StringCollection();
            InformationEntity informationEntity;
            // Ids that Get cannot resolve add nothing to the text or file list, but they are still
            // listed in the custom format below.
            foreach (var informationEntityId in this.m_selectedItems)
            {
                informationEntity = new InformationEntity();
                if (this.m_contextProcessor.Get(informationEntityId, out informationEntity))
                {
                    if (informationEntity.Classification == Constants.Meanings.Topic)
                    {
                        // Topic and task names are appended back to back with no separator, so
                        // topics "A" and "B" give the text "AB".
                        textDataInside.Append(informationEntity.DisplayName);
                    }
                    else if (informationEntity.Classification == Constants.Meanings.Task)
                    {
                        textDataInside.Append(informationEntity.DisplayName);
                    }
                    else if (informationEntity.Classification == Constants.Meanings.WebPage)
                    {
                        var textData = WebPageHelper.GetWebPage(informationEntity);
                        textDataInside.Append(textData);

                    }
                    else
                    {
                        // Every other classification is treated as file-backed: the string from
                        // GetData goes into the file drop list, and entities for which it fails
                        // are left out.
                        var fileData = string.Empty;
                        if (this.m_contextProcessor.GetData(informationEntity, out fileData))
                        {
                            fileDataInside.Add(fileData);
                        }
                    }
                }
            }

            // m_copiedItems is cleared rather than extended, so after this call it holds exactly
            // the selected ids.
            this.m_copiedItems.Clear();
            foreach (var copiedInformationEntityId in this.m_selectedItems)
            {
                this.m_copiedItems.Add(copiedInformationEntityId);
            }
            DataObject data = new DataObject();

            DalviRiaDataObject dalviRiaDataObject = new DalviRiaDataObject();


            // An action string other than Copied or Cut leaves Action at the custom object's
            // default value.
            var format = Constants.ClipboardItemsDataFormat;
            //setting up the clipboard callavio action

            if (action == Constants.Actions.Copied)
            {
                dalviRiaDataObject.Action = ClipboardAction.CopiedItems;
            }
            else if (action == Constants.Actions.Cut)
            {
                dalviRiaDataObject.Action = ClipboardAction.CutItems;
            }
            //setting up the clipboard items
            dalviRiaDataObject.EntitiesIds = this.m_copiedItems.ToList<Guid>();
            // The offset is the inline-menu point at copy time, and paste positions each item
            // relative to it.
            dalviRiaDataObject.OriginalOffset = position;
            //create the clipboard object
            data.SetData(format, dalviRiaDataObject);
            //set the text clipboard representation if data exists
            if (textDataInside.Length > 0)
            {
                // Text and file representations are added only when non-empty, so a selection of
                // topics alone puts no file list on the clipboard.
                data.SetText(textDataInside.ToString());
            }
            //set the file clipboard representation if data exists
            if (fileDataInside.Count > 0)
            {
                data.SetFileDropList(fileDataInside);
            }
            //copy operation to the clipboard
            System.Windows.Clipboard.SetDataObject(data);
        }

        /// <summary>
        /// Same as copy apart from the action flag; nothing is removed from the canvas here.
        /// </summary>
        private void contextualMenu_CutClicked(EntityContextMenu sender, InformationEntity entity)
        {
            var position = this.m_InlineMenuAreaCenterPoint;
            this.PutToClipboard(Constants.Actions.Cut, position);
        }

        /// <summary>
        /// Saves the current viewport flagged as user-pinned, then closes the inline menus.
        /// </summary>
        private async void control_PinClicked(object sender)
        {
            //pin the current view: save it as a view the user pinned
            SaveCurrentWorkspaceViewport(true);
            RemoveAllInlineMenus();
        }

        /// <summary>
        /// Like the other menu handlers, this reads the point stored by ShowInlineMenu and then
        /// closes all inline menus.
        /// </summary>
        private void control_AddNewTask(object sender)
        {
            AddTaskItem(this.m_InlineMenuAreaCenterPoint);
            RemoveAllInlineMenus();
        }

        void control_CreateNewDocumentClicked(object sender, NewDocuments newDocument)
        {
            CreateAndOpenNewDocument(newDocument, this.m_InlineMenuAreaCenterPoint);
            RemoveAllInlineMenus();
        }

        /// <summary>
        /// Creates a blank document of the chosen type in a fresh GUID-named temp folder and
        /// registers it through Remember. It then places and selects the new entity on the canvas
        /// at point, opens its data path with the shell and deletes the temp file. Afterwards the
        /// interaction state is recomputed from the selection, whether or not a document was made.
        /// </summary>
        private void CreateAndOpenNewDocument(NewDocuments newDocument, System.Windows.Point point)
        {
            var directory = System.IO.Path.GetTempPath() + Guid.NewGuid().ToString();
            System.IO.Directory.CreateDirectory(directory);
            if (System.IO.Directory.Exists(directory))
            {

                switch (newDocument)
                {
                    case NewDocuments.WordDocument:
                        var filename = directory + "\\" + "New Word Document" + ".docx";
                        // The body is one paragraph holding one run of empty text. The package
                        // creator is set from labelUserDisplayName's text, and an empty JPEG
                        // thumbnail part is added.
                        using (var package = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Create(filename, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                        {
                            var properties = package.Package.PackageProperties;
                            properties.Creator = labelUserDisplayName.Text;
                            package.AddThumbnailPart(DocumentFormat.OpenXml.Packaging.ThumbnailPartType.Jpeg);
                            var mainPart = package.AddMainDocumentPart();
                            mainPart.Document = new DocumentFormat.OpenXml.Wordprocessing.Document();
                            var body = new DocumentFormat.OpenXml.Wordprocessing.Body();
                            var paragraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();
                            var run = new DocumentFormat.OpenXml.Wordprocessing.Run();
                            var text = new DocumentFormat.OpenXml.Wordprocessing.Text("");
                            run.Append(text);
                            paragraph.Append(run);
                            body.Append(paragraph);
                            mainPart.Document.Append(body);
                            mainPart.Document.Save();
                        }
                        var word = new InformationEntity();
                        // Remember turns the file into an entity. Only on success is the entity
                        // placed, its position saved, made the only selection and passed through
                        // pinning.
                        if (this.m_contextProcessor.Remember(filename, DateTime.Now, out word))
                        {
                            //create the pin
                            InformationEntityViewControl entityControl = new InformationEntityViewControl();
                            AddInformationEntityToCanvas2D(word, point.X, point.Y, out entityControl);
                            SaveCurrentInformationViewPosition(entityControl);

                            var idsToPin = new List<Guid>();
                            idsToPin.Add(entityControl.InformationEntity.InformationEntityId);

                            //clear selection & reset selection items to only created pin
                            this.useRendering = true;
                            this.m_selectedItems.Clear();
                            this.m_selectedItems.Add(entityControl.InformationEntity.InformationEntityId);
                            // The selection is narrowed to the new entity just before
                            // PinOrUnPinSelectedThings, which is called here with an empty list.
                            PinOrUnPinSelectedThings(new List<Guid>());

                            var data = string.Empty;
                            if (this.m_contextProcessor.GetData(word, out data))
                            {
                                try
                                {
                                    // Process.Start with a path opens it with its associated
                                    // application. Any exception is shown in a message box instead
                                    // of propagating.
                                    System.Diagnostics.Process.Start(data);
                                }
                                catch (Exception e)
                                {
                                    System.Windows.MessageBox.Show(e.Message, "DalviRia got an error while trying to create a new Word document");
                                }
                            }


                        }
                        // The temp file is deleted after both outcomes of Remember; the GUID
                        // folder itself stays.
                        System.IO.File.Delete(filename);
                        break;
                    case NewDocuments.PowerPointDocument:
                        var powerpointFilename = directory + "\\" + "New Presentation" + ".pptx";
                        // An empty list of slide sources is passed, so no slides are taken from
                        // any source.
                        OpenXmlPowerTools.PresentationBuilder.BuildPresentation(new List<OpenXmlPowerTools.SlideSource>(), powerpointFilename);

                        var powerpoint = new InformationEntity();
                        if (this.m_contextProcessor.Remember(powerpointFilename, DateTime.Now, out powerpoint))
                        {
                            //create the pin
                            InformationEntityViewControl entityControl = new InformationEntityViewControl();
                            AddInformationEntityToCanvas2D(powerpoint, point.X, point.Y, out entityControl);
                            SaveCurrentInformationViewPosition(entityControl);

                            var idsToPin = new List<Guid>();
                            idsToPin.Add(entityControl.InformationEntity.InformationEntityId);

                            //clear selection & reset selection items to only created pin
                            this.useRendering = true;
                            this.m_selectedItems.Clear();
                            this.m_selectedItems.Add(entityControl.InformationEntity.InformationEntityId);
                            PinOrUnPinSelectedThings(new List<Guid>());

                            var data = string.Empty;
                            if (this.m_contextProcessor.GetData(powerpoint, out data))
                            {
                                try
                                {
                                    System.Diagnostics.Process.Start(data);
                                }
                                catch (Exception e)
                                {
                                    System.Windows.MessageBox.Show(e.Message, "DalviRia got an error while trying to create a new PowerPoint presentation");
                                }
                            }


                        }
                        System.IO.File.Delete(powerpointFilename);
                        break;
                    case NewDocuments.ExcelDocument:
                        var excelFilename = directory + "\\" + "New Workbook" + ".xlsx";
                        // The workbook gets one empty worksheet. Its Sheet entry links to that
                        // worksheet through the relationship id from GetIdOfPart, with SheetId 1
                        // and the name Sheet1.
                        using (var spreadsheet = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Create(excelFilename, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
                        {
                            spreadsheet.PackageProperties.Creator = labelUserDisplayName.Text;
                            var workbookPart = spreadsheet.AddWorkbookPart();
                            workbookPart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
                            var worksheetPart = workbookPart.AddNewPart<DocumentFormat.OpenXml.Packaging.WorksheetPart>();
                            worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(new DocumentFormat.OpenXml.Spreadsheet.SheetData());
                            var sheets = workbookPart.Workbook.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Sheets());
                            sheets.Append(new DocumentFormat.OpenXml.Spreadsheet.Sheet() { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = "Sheet1" });
                            workbookPart.Workbook.Save();
                        }

                        var excel = new InformationEntity();
                        if (this.m_contextProcessor.Remember(excelFilename, DateTime.Now, out excel))
                        {
                            //create the pin
                            InformationEntityViewControl entityControl = new InformationEntityViewControl();
                            AddInformationEntityToCanvas2D(excel, point.X, point.Y, out entityControl);
                            SaveCurrentInformationViewPosition(entityControl);

                            //clear selection & reset selection items to only created pin
                            this.useRendering = true;
                            this.m_selectedItems.Clear();
                            this.m_selectedItems.Add(entityControl.InformationEntity.InformationEntityId);
                            PinOrUnPinSelectedThings(new List<Guid>());

                            var data = string.Empty;
                            if (this.m_contextProcessor.GetData(excel, out data))
                            {
                                try
                                {
                                    System.Diagnostics.Process.Start(data);
                                }
                                catch (Exception e)
                                {
                                    System.Windows.MessageBox.Show(e.Message, "DalviRia got an error while trying to create a new Excel workbook");
                                }
                            }
                        }
                        System.IO.File.Delete(excelFilename);
                        break;
                }
            }
            // This runs on every path, including when no document was created, so the state
            // follows the selection as it stands. A count of 0 gives None, 1 gives ThingSelected
            // and anything more gives ThingsSelected.
            if (this.m_selectedItems.Count == 0)
            {
                this.InteractionState = InteractionState.None;
            }
            else if (this.m_selectedItems.Count == 1)
            {
                this.InteractionState = InteractionState.ThingSelected;

            }
            else
            {
                this.InteractionState = InteractionState.ThingsSelected;
            }
        }

        /// <summary>
        /// When MainWindow is on top, its on-top state is turned off first. The handler then waits
        /// 100 ms and captures at the inline-menu point.
        /// </summary>
        private async void control_CapturePhotoClicked(object sender)
        {
            if (MainWindow.OnTop)
            {
                MainWindow.ToggleOnTopState();
            }
            try
            {
                await Task.Delay(100);
                //capture
                CapturePhoto(this.m_InlineMenuAreaCenterPoint);
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Saves a screen capture into a fresh temp folder and registers the file through Remember.
        /// It places, selects and pins the new entity at point, deletes the capture file and brings
        /// the main window back to the foreground. A failure shows a message box and also restores
        /// the window, and the menu's CaptureScreenOn is reset on both paths.
        /// </summary>
        async private void CapturePhoto(Point point)
        {
            try
            {
                //capture
                var directory = System.IO.Path.GetTempPath() + Guid.NewGuid().ToString();
                System.IO.Directory.CreateDirectory(directory);
                if (System.IO.Directory.Exists(directory))
                {
                    var contextInformationEntity = new InformationEntity();
                    // SaveFinalIntent receives the temp folder, a title and an entity, and the
                    // capture path is read back from that entity's RelatedDataFile.
                    ScreenCapture.SaveFinalIntent(directory, "Context Screen Capture", contextInformationEntity);
                    //the remembered entity is another object: keep the capture's file
                    var capturedFile = contextInformationEntity.RelatedDataFile;

                    if (this.m_contextProcessor.Remember(capturedFile, DateTime.Now, out contextInformationEntity))
                    {
                        //create the pin
                        InformationEntityViewControl entityControl = new InformationEntityViewControl();
                        AddInformationEntityToCanvas2D(contextInformationEntity, point.X, point.Y, out entityControl);
                        SaveCurrentInformationViewPosition(entityControl);

                        var idsToPin = new List<Guid>();
                        idsToPin.Add(entityControl.InformationEntity.InformationEntityId);

                        //clear selection & reset selection items to only created pin
                        this.useRendering = true;
                        this.m_selectedItems.Clear();
                        this.m_selectedItems.Add(entityControl.InformationEntity.InformationEntityId);
                        PinOrUnPinSelectedThings(new List<Guid>());
                    }
                    // The path is added to the watcher's InternalFiles before the delete. The
                    // delete runs whether or not Remember succeeded.
                    fileSystemDataOpsShellWatcher.InternalFiles.Add(capturedFile);
                    System.IO.File.Delete(capturedFile);
                    MainWindow.RestoreMainWindowForeground();
                }
            }

            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "DalviRia got an error while trying to capture the screen");
                MainWindow.RestoreMainWindowForeground();
            }
            // Runs after both success and error, switching the menu's capture toggle off when a
            // menu is found.
            InlineMenuAddInformationEntities inlineMenu = FindInlineMenuAddInformationEntities();
            if (inlineMenu != null)
            {
                inlineMenu.CaptureScreenOn = false;
            }
        }

        /// <summary>
        /// Works as a toggle. In Ink editing mode it switches editing off; otherwise it switches
        /// editing on and enters LassoSelection. The interaction state is left unchanged when
        /// switching off.
        /// </summary>
        private void control_LassoSelectionEnabled(object sender)
        {
            if (this.inkCanvas.EditingMode == SurfaceInkEditingMode.Ink)
            {
                SwitchOffEditingMode();
            }
            else
            {
                SwitchOnEditingMode();
                this.InteractionState = InteractionState.LassoSelection;
            }
        }

        private void control_AddWebPageClicked(object sender)
        {
            StartAddWebPageItem(this.m_InlineMenuAreaCenterPoint);
            RemoveAllInlineMenus();
        }

        private void control_InlineMenuClosed(object sender)
        {
            RemoveAllInlineMenus();
        }

        private void control_AddExistingItemClicked(object sender)
        {
            AddExistingShellItems(this.m_InlineMenuAreaCenterPoint);
            RemoveAllInlineMenus();
        }
        private void control_AddTopicClicked(object sender)
        {
            AddTopicItem(this.m_InlineMenuAreaCenterPoint);
            RemoveAllInlineMenus();
        }
        private void labelButtonExit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Shutdown();
        }

        /// <summary>
        /// Saves the viewport, requests cancellation of every rendering and highlight task, then
        /// kills the process. The cancellations are only requests and are not waited for. Kill ends
        /// the process at once, so no window-closing handlers run.
        /// </summary>
        private void Shutdown()
        {
            //before quiting the application, save current viewport position
            UpdateCurrentWorkspaceViewport(true);

            //cancel tasks
            foreach (var renderTask in this.m_renderingTasks)
            {
                // Tokens that are already cancelled are skipped.
                if (!renderTask.CancellationTokenSource.IsCancellationRequested)
                {
                    renderTask.CancellationTokenSource.Cancel();
                }
            }

            //cancel tasks
            if (this.m_highlightTasks != null)
            {
                // m_highlightTasks is checked for null because it is created only on the first
                // highlight request.
                foreach (var highlightTask in this.m_highlightTasks)
                {
                    if (!highlightTask.CancellationTokenSource.IsCancellationRequested)
                    {
                        highlightTask.CancellationTokenSource.Cancel();
                    }
                }
            }

            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// A double click shuts down. WPF raises the first click of a double click with ClickCount
        /// 1, so the menu toggles once before the shutdown.
        /// </summary>
        private void imageUserLoginStatus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                Shutdown();
                return;
            }

            ToggleLogonMenuVisibility();
        }

        private void ToggleLogonMenuVisibility()
        {
            // The visibility of topBarArea is the toggle state. Hiding also untoggles the views
            // button and makes the border transparent; showing restores a border brush and a gray
            // background.
            if (this.topBarArea.Visibility == Visibility.Visible)
            {
                this.topBarArea.Visibility = Visibility.Collapsed;
                this.topBarAreaBackground.Opacity = 0;
                if (this.toggleButtonViews.IsToggled)
                {
                    this.toggleButtonViews.SwapToggleStatus();
                }
                this.topMenuBorder.BorderBrush = System.Windows.Media.Brushes.Transparent;
                this.topMenuBorder.Background = System.Windows.Media.Brushes.Transparent;
            }
            else
            {
                this.topBarArea.Visibility = Visibility.Visible;
                this.topBarAreaBackground.Opacity = 1;
                System.Windows.Media.BrushConverter converter = new System.Windows.Media.BrushConverter();
                this.topMenuBorder.BorderBrush = (System.Windows.Media.Brush)converter.ConvertFromString("#FF505050");
                this.topMenuBorder.Background = System.Windows.Media.Brushes.Gray;
            }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the elements' space in the layout.
        /// </summary>
        private void HideLogonMenu()
        {
            this.gridLogonMenu.Visibility = Visibility.Hidden;
            this.gridMenuBackground.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Touch path: a double-tap gesture shuts down, and a touch on the status image toggles the
        /// menu, as the mouse handler does.
        /// </summary>
        private void imageUserLoginStatus_DoubleTapGesture(object sender, GestureEventArgs e)
        {
            Shutdown();
        }

        private void imageUserLoginStatus_TouchDown(object sender, TouchEventArgs e)
        {
            ToggleLogonMenuVisibility();
        }

        private void labelButtonExit_TouchDown(object sender, TouchEventArgs e)
        {
            Shutdown();
        }

        /// <summary>
        /// Uses the presence of any Effect as the highlight state. A null Effect gets a light sky
        /// blue drop shadow with blur radius 20, and any existing effect, whether this shadow or
        /// another, is removed.
        /// </summary>
        private void ToggleEntityViewHighlight(InformationEntityViewControl entityView)
        {
            if (entityView.Effect == null)
            {
                DropShadowEffect dropShadowEffect = new DropShadowEffect();
                dropShadowEffect.BlurRadius = 20;
                dropShadowEffect.Color = Colors.LightSkyBlue;
                entityView.Effect = dropShadowEffect;
            }
            else
            {
                entityView.Effect = null;
            }
        }

        private void workspaceTimeLineSurfaceListBox_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Set on enter and cleared on leave, so the flag tells whether the mouse is over the
            // workspace views timeline.
            this.m_isManipulationInsideWorkspaceViewsTimeline = true;
        }

        private void workspaceTimeLineSurfaceListBox_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.m_isManipulationInsideWorkspaceViewsTimeline = false;
        }

        private void selectedEntityThumbnail_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
        }

        private void selectedEntityThumbnail_TouchDown_1(object sender, TouchEventArgs e)
        {
        }


        #region Highlight Results from selection

        /// <summary>
        /// Replaces any running highlight work with a new HighlightTask of the given type. Under
        /// m_syncHighlightTasksLock it builds the task with a fresh cancellation source and starts
        /// a Task that runs HighlightSelectionResults for it. It then cancels every earlier task
        /// and leaves m_highlightTasks holding only the new one. Nothing is awaited, so the
        /// returned Task is already complete.
        /// </summary>
        private async Task StartEntitiesHighlightOperation(HighlightTypes highlightType)
        {
            lock (this.m_syncHighlightTasksLock)
            {
                //for each, carve a separate task
                var highlightCancellationTokenSource = new CancellationTokenSource();
                var newEntitiesHighlightTask = new HighlightTask(
                    this.m_contextProcessor,
                    (Point pointerPosition, List<Models.InformationEntity> newInformationEntities) =>
                    {
                        InformationEntityViewControl currentInformationEntityView;
                        if (!this.TryFindInformationEntityViewByDataFile(pointerPosition,
                                                                         out currentInformationEntityView))
                        {
                            //create the entity view
                            var informationEntity = newInformationEntities.FirstOrDefault();
                            informationEntity.IsViewHighlighted = true;
                            informationEntity.IsViewHighlightedFadeOut = false;
                            if (AddInformationEntityToCanvas2D(informationEntity, ToPoint(pointerPosition.X, pointerPosition.Y), out currentInformationEntityView))
                            {

                            }
                        }
                        if (MainWindow.ShowInformationEntityHighlights.IsChecked == true)
                        {
                            VibrateOnSuggestionConnectivity(pointerPosition, newInformationEntities);
                        }
                    },
                    this,
                    this.m_threadInformationEntities,
                    this.m_lockerInformationEntities,
                    this.contextQueryProcessor,
                    highlightCancellationTokenSource.Token);
                newEntitiesHighlightTask.HighlightType = highlightType;
                // The HighlightTask is passed as the task's state and cast back inside it. The
                // same token is passed as well, so a source cancelled before the task starts keeps
                // its body from running.
                var highlightTaskOperation = new Task(
                (context) =>
                {
                    var newHighlightTask = context as HighlightTask;
                    this.HighlightSelectionResults(newHighlightTask);
                },
                newEntitiesHighlightTask,
                highlightCancellationTokenSource.Token);
                // The task starts inside the lock, but HighlightSelectionResults takes the same
                // lock, so its body waits until this method has set TaskOperation, cancelled older
                // tasks and registered the new one.
                highlightTaskOperation.Start();
                newEntitiesHighlightTask.TaskOperation = highlightTaskOperation;
                //try to start the task sequence
                if (this.m_highlightTasks == null)
                {
                    this.m_highlightTasks = new List<HighlightTask>();
                }
                // Earlier tasks are only signalled through their tokens and are not waited for;
                // one already past its cancellation checks may still finish its current step.
                foreach (var task in this.m_highlightTasks)
                {
                    if (!task.CancellationTokenSource.IsCancellationRequested)
                    {
                        task.CancellationTokenSource.Cancel();
                    }
                }
                this.m_highlightTasks.Clear();
                this.m_highlightTasks.Add(newEntitiesHighlightTask);
            }
        }

        /// <summary>
        /// Schedules the background work for one HighlightTask according to its HighlightType. Each
        /// case returns early if the task is already cancelled; otherwise it queues work with
        /// Task.Factory.StartNew and returns, so the lock is held only while scheduling. Each
        /// queued body first waits on PreviousTaskOperation with the task's token. If cancelled,
        /// Wait throws OperationCanceledException and the body stops there.
        /// </summary>
        private async void HighlightSelectionResults(HighlightTask highlightTask)
        {
            lock (this.m_syncHighlightTasksLock)
            {
                // HighlightType is compared by equality, so a combination of flags is handled only
                // when that exact value is a case label. Any other value reaches default and
                // schedules nothing.
                switch (highlightTask.HighlightType)
                {
                    case HighlightTypes.HighlightSpace:
                        if (highlightTask.CancellationTokenSource.IsCancellationRequested)
                        {
                            return;
                        }
                        Task.Factory.StartNew(() =>
                        {
                            highlightTask.PreviousTaskOperation.Wait(highlightTask.CancellationTokenSource.Token);
                            // For each selected id, the task's InformationEntityId is set and the
                            // previous data is reloaded before the cancellation check, so
                            // cancellation stops the loop between items.
                            foreach (var selectedInformationEntity in this.m_selectedItems)
                            {
                                highlightTask.InformationEntityId = selectedInformationEntity;
                                highlightTask.LoadPreviousTaskData();
                                if (highlightTask.CancellationTokenSource.IsCancellationRequested)
                                {
                                    break;
                                }
                                highlightTask.HighlightFromSpace();
                            }
                        }, highlightTask.CancellationTokenSource.Token);
                        break;
                    case HighlightTypes.HighlightSpaceConnectivity:
                        if (highlightTask.CancellationTokenSource.IsCancellationRequested)
                        {
                            return;
                        }
                        Task.Factory.StartNew(() =>
                        {
                            highlightTask.PreviousTaskOperation.Wait(highlightTask.CancellationTokenSource.Token);
                            foreach (var selectedInformationEntity in this.m_selectedItems)
                            {
                                highlightTask.InformationEntityId = selectedInformationEntity;
                                highlightTask.LoadPreviousTaskData();
                                if (highlightTask.CancellationTokenSource.IsCancellationRequested)
                                {
                                    break;
                                }
                                highlightTask.HighlightFromSpaceConnectivity();
                            }
                        }, highlightTask.CancellationTokenSource.Token);
                        break;
                    case HighlightTypes.Autocorrelation | HighlightTypes.SpaceTimeline:
                        if (highlightTask.CancellationTokenSource.IsCancellationRequested)
                        {
                            return;
                        }
                        // This case runs two chained operations: the connectivity pass waits on
                        // the space pass, so all space highlights finish before any connectivity
                        // highlight starts.
                        var spaceHighlightOperation = Task.Factory.StartNew(() =>
                        {
                            highlightTask.PreviousTaskOperation.Wait(highlightTask.CancellationTokenSource.Token);
                            foreach (var selectedInformationEntity in this.m_selectedItems)
                            {
                                highlightTask.InformationEntityId = selectedInformationEntity;
                                highlightTask.LoadPreviousTaskData();
                                if (highlightTask.CancellationTokenSource.IsCancellationRequested)
                                {
                                    break;
                                }
                                highlightTask.HighlightFromSpace();
                            }
                        }, highlightTask.CancellationTokenSource.Token);
                        Task.Factory.StartNew(() =>
                        {
                            highlightTask.PreviousTaskOperation.Wait(highlightTask.CancellationTokenSource.Token);
                            spaceHighlightOperation.Wait(highlightTask.CancellationTokenSource.Token);
                            foreach (var selectedInformationEntity in this.m_selectedItems)
                            {
                                highlightTask.InformationEntityId = selectedInformationEntity;
                                highlightTask.LoadPreviousTaskData();
                                if (highlightTask.CancellationTokenSource.IsCancellationRequested)
                                {
                                    break;
                                }
                                highlightTask.HighlightFromSpaceConnectivity();
                            }
                        }, highlightTask.CancellationTokenSource.Token);
                        break;
                    case HighlightTypes.Singular:
                        if (highlightTask.CancellationTokenSource.IsCancellationRequested)
                        {
                            return;
                        }
                        Task.Factory.StartNew(() =>
                        {
                            highlightTask.PreviousTaskOperation.Wait(highlightTask.CancellationTokenSource.Token);
                            highlightTask.LoadPreviousTaskData();
                            // Singular works on the first of NewInformationEntities only. Its id
                            // is set after LoadPreviousTaskData, not before it as in the loops
                            // above.
                            highlightTask.InformationEntityId = highlightTask.NewInformationEntities[0].InformationEntityId;
                            if (highlightTask.CancellationTokenSource.IsCancellationRequested)
                            {
                                return;
                            }
                            highlightTask.HighlightFromSpaceConnectivity();
                        }, highlightTask.CancellationTokenSource.Token);
                        break;
                    // These three types share one path, which asks the query processor for space
                    // connectivity from locations, passing the type and the cancellation source.
                    case HighlightTypes.Locations | HighlightTypes.SpaceTimeline:
                    case HighlightTypes.SpaceTimeline:
                    case HighlightTypes.Locations:
                        if (highlightTask.CancellationTokenSource.IsCancellationRequested)
                        {
                            return;
                        }
                        Task.Factory.StartNew(() =>
                        {
                            highlightTask.PreviousTaskOperation.Wait(highlightTask.CancellationTokenSource.Token);
                            highlightTask.LoadPreviousTaskData();
                            List<Guid> matchingInformationEntities;
                            double responseRadius;
                            this.contextQueryProcessor.HighlightSpaceConnectivityFromLocation(highlightTask.HighlightType, highlightTask.CancellationTokenSource, out matchingInformationEntities, out responseRadius);
                        }, highlightTask.CancellationTokenSource.Token);
                        break;
                    default:
                        break;
                }
            }
        }

        #region unused highlight query
        /// <summary>
        /// Highlights the ontology around the search pane's entity, choosing the meaning constant
        /// by type. Singular, Space and SpaceConnectivity each map to their own Constants.Meanings
        /// value, and any other type does nothing.
        /// </summary>
        private async void HighlightSearchResults(HighlightTask highlightTask)
        {
            switch (highlightTask.HighlightType)
            {
                case HighlightTypes.Singular:
                    this.HighlightSpaceContextOntologyForInformationEntity(this.searchPane.InformationEntity, Constants.Meanings.Ის);
                    break;
                case HighlightTypes.Space:
                    this.HighlightSpaceContextOntologyForInformationEntity(this.searchPane.InformationEntity, Constants.Meanings.Of);
                    break;
                case HighlightTypes.SpaceConnectivity:
                    this.HighlightSpaceContextOntologyForInformationEntity(this.searchPane.InformationEntity, Constants.Meanings.Contains);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Closes the search pane and both space expansions, then restores the sidebar with its
        /// sense-manipulation setting copied from the toggle button. It also clears the context
        /// processor's search and refreshes the cached m_searchResults from it. It contains no
        /// await, so it finishes synchronously.
        /// </summary>
        private async Task HideSearchPane()
        {
            this.spaceExpansion1.Visibility = Visibility.Collapsed;
            this.spaceExpansion2.Visibility = Visibility.Collapsed;
            this.searchPane.Visibility = Visibility.Collapsed;
            this.AlignSidebarPaneToSearchPane(this.sidebarPane.Margin.Right);
            this.AlignSearchPaneToSidebarButtonsPane(this.searchPane.Margin.Bottom);
            this.sidebarPane.Visibility = Visibility.Visible;
            this.sidebarPane.IsSenseManipulationsEnabled = this.toggleButtonSenseManipulations.IsToggled;
            this.m_contextProcessor.ClearSearch();
            this.m_searchResults = this.m_contextProcessor.SearchResults;
            return;
        }

        /// <summary>
        /// Thickness is a value type, so one side cannot be set in place on Margin. A new Thickness
        /// copying the other three sides is assigned back: margin (10, 20, 30, 40) with bottom 5
        /// becomes (10, 20, 30, 5).
        /// </summary>
        private void AlignSearchPaneToSidebarButtonsPane(double bottom)
        {
            var margin = this.searchPane.Margin;
            margin = new Thickness(margin.Left, margin.Top, margin.Right, bottom);
            this.searchPane.Margin = margin;
        }

        /// <summary>
        /// Same pattern for the right side: margin (10, 20, 30, 40) with right 0 becomes (10, 20,
        /// 0, 40).
        /// </summary>
        private void AlignSidebarPaneToSearchPane(double right)
        {
            var margin = this.sidebarPane.Margin;
            margin = new Thickness(margin.Left, margin.Top, right, margin.Bottom);
            this.sidebarPane.Margin = margin;
        }

        #endregion
        #endregion
    }
}
