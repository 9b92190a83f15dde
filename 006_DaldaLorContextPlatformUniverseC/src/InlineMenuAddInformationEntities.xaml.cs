/*
 * A pop-up menu control that starts hidden and is shown by calling Open. Open decides from the
 * current clipboard contents whether the paste item is offered, and the Loaded handler shows the
 * photo button only when a capture device is found. Each menu button raises its own action event
 * and then InlineMenuClosed, and each event is raised only when it has subscribers. The control
 * never hides itself after it is opened, so the host has to handle InlineMenuClosed to dismiss it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DaldaLor.ContextPlatform.Ontology;
using System.Windows.Input;
using Microsoft.Surface.Presentation.Controls;
using DaldaLor.ContextPlatform.Universe.Devices.Camera;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Interaction logic for InlineMenuAddInformationEntities.xaml
    /// </summary>
    public partial class InlineMenuAddInformationEntities : UserControl
    {
        /// <summary>
        /// Raised after every menu action, including when that action's own event has no
        /// subscribers, so the host can close the menu in one place.
        /// </summary>
        public delegate void InlineMenuClosedEventHandler(object sender);
        public event InlineMenuClosedEventHandler InlineMenuClosed;

        public delegate void AddExistingItemEventHandler(object sender);
        public event AddExistingItemEventHandler AddExistingItemClicked;

        public delegate void AddNewTaskEventHandler(object sender);
        public event AddNewTaskEventHandler AddNewTask;

        public delegate void EnableLassoSelectionEventHandler(object sender);
        public event EnableLassoSelectionEventHandler LassoSelectionEnabled;

        public delegate void AddTopicEventHandler(object sender);
        public event AddTopicEventHandler AddTopicClicked;

        public delegate void AddWebPageEventHandler(object sender);
        public event AddWebPageEventHandler AddWebPageClicked;


        public delegate void CapturePhotoEventHandler(object sender);
        public event CapturePhotoEventHandler CapturePhotoClicked;

        /// <summary>
        /// The buttons pass NewDocuments.WordDocument, PowerPointDocument or ExcelDocument, so a
        /// single handler can create any of the three kinds.
        /// </summary>
        public delegate void CreateNewDocumentEventHandler(object sender, NewDocuments newDocument);
        public event CreateNewDocumentEventHandler CreateNewDocumentClicked;

        public delegate void PinEventHandler(object sender);
        public event PinEventHandler PinClicked;

        public delegate void PasteEventHandler(object sender);
        public event PasteEventHandler PasteClicked;

        /// <summary>
        /// Whether a screen capture asked from this menu is under way.
        /// </summary>
        public bool CaptureScreenOn { get; set; }

        public InlineMenuAddInformationEntities()
        {
            InitializeComponent();

            // Hidden until Open is called; nothing else in this class makes the menu visible.
            this.Visibility = Visibility.Collapsed;

            this.Loaded += new RoutedEventHandler(InlineMenuAddInformationEntities_Loaded);
        }

        private void InlineMenuAddInformationEntities_Loaded(object sender, RoutedEventArgs e)
        {


            // This check runs when the control loads, not when the menu opens, so a device
            // attached after loading does not make the button appear on a later Open.
            if (CapDevice.DeviceMonikers.Length > 0)
                buttonCapturePhoto.Visibility = Visibility.Visible;
            else
                buttonCapturePhoto.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Checks three clipboard conditions in order and stops at the first match. For example, a
        /// clipboard that holds only a file drop list fails the first check and passes the second,
        /// so the paste item is shown.
        /// </summary>
        public void Open()
        {
            bool canPaste = false;
            IDataObject dataObject = Clipboard.GetDataObject();
            string[] formats = dataObject.GetFormats();

            #region if (formats.Contains(Constants.ClipboardItemsDataFormat))
            // The clipboard carries items in this application's own data format, so they can be
            // pasted directly.
            if (formats.Contains(Constants.ClipboardItemsDataFormat))
            {
                canPaste = true;
            }
            #endregion

            #region else if (Clipboard.ContainsFileDropList())
            else if (Clipboard.ContainsFileDropList())
            {
                canPaste = true;
            } 
            #endregion

            #region Make sure there are files on the clipboard
            else if (Clipboard.GetData("FileGroupDescriptorW") != null)
            {
                // FileGroupDescriptorW is a shell clipboard format that describes files held as
                // clipboard streams rather than as paths, so it also counts as pasteable.
                canPaste = true;
            }
            #endregion

            // The paste item's visibility is set again on every Open, so it follows the clipboard
            // contents at that moment rather than at an earlier opening.
            if (canPaste)
                elementMenuItemPasteFromClipboard.Visibility = Visibility.Visible;
            else
                elementMenuItemPasteFromClipboard.Visibility = Visibility.Collapsed;


            //Open the menu
            Visibility = Visibility.Visible;
        }

        private void buttonAddFile_Click(object sender, RoutedEventArgs e)
        {
            AddFile();
        }

        private void buttonWriteText_Click(object sender, RoutedEventArgs e)
        {
            AddTopic();
        }

        private void buttonAddWebPage_Click(object sender, RoutedEventArgs e)
        {
            AddWebPage();
        }

        /// <summary>
        /// The touch path calls the same private method as the click handler, so a new action only
        /// has to be added in one place.
        /// </summary>
        private void buttonAddFile_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            AddFile();
        }

        private void buttonWriteText_TouchDown(object sender, TouchEventArgs e)
        {
            AddTopic();
        }

        private void buttonTask_Click_1(object sender, RoutedEventArgs e)
        {
            AddTask();
        }

        #region private Add methods
        /// <summary>
        /// Every action follows this order: the specific event first and InlineMenuClosed second,
        /// so action handlers run while the menu is still shown.
        /// </summary>
        private void AddFile()
        {
            if (AddExistingItemClicked != null)
            {
                AddExistingItemClicked(this);
            }

            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        }

        private void AddTask()
        {
            if (AddNewTask != null)
            {
                AddNewTask(this);
            }

            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        }

        private void AddTopic()
        {
            if (AddTopicClicked != null)
            {
                AddTopicClicked(this);
            }

            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        }

        private void AddWebPage()
        {
            if (AddWebPageClicked != null)
            {
                AddWebPageClicked(this);
            }

            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        } 
        #endregion

        /// <summary>
        /// Asks the host to turn on lasso selection, then closes the menu the same way the add
        /// actions do.
        /// </summary>
        private void buttonSelect_Click_1(object sender, RoutedEventArgs e)
        {
            if (LassoSelectionEnabled != null)
            {
                LassoSelectionEnabled(this);
            }

            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        }

        private void buttonCapturePhoto_Click_1(object sender, RoutedEventArgs e)
        {
            if (CapturePhotoClicked != null)
            {
                // The flag is set only when a handler exists, and it is set before the call, so
                // handlers already see it as true. Nothing in this class sets it back to false.
                CaptureScreenOn = true;
                CapturePhotoClicked(this);
            }
            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        }

        /// <summary>
        /// This handler and the two below it differ only in the NewDocuments value they pass.
        /// </summary>
        private void buttonCreateDocument_Click_1(object sender, RoutedEventArgs e)
        {
            if (CreateNewDocumentClicked != null)
            {
                CreateNewDocumentClicked(this, NewDocuments.WordDocument);
            }
            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        }

        private void buttonCreatePowerPointDocument_Click_1(object sender, RoutedEventArgs e)
        {
            if (CreateNewDocumentClicked != null)
            {
                CreateNewDocumentClicked(this, NewDocuments.PowerPointDocument);
            }
            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        }

        private void buttonCreateExcelDocument_Click_1(object sender, RoutedEventArgs e)
        {
            if (CreateNewDocumentClicked != null)
            {
                CreateNewDocumentClicked(this, NewDocuments.ExcelDocument);
            }
            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        }

        /// <summary>
        /// Forwards the pin request without arguments, so the host decides what the current view
        /// is.
        /// </summary>
        private void elementMenuItemPinCurrentView_Click_1(object sender, RoutedEventArgs e)
        {
            if (PinClicked != null)
            {
                PinClicked(this);
            }

            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        }

        /// <summary>
        /// This item is only reachable when Open found pasteable clipboard data, but the clipboard
        /// may have changed since then.
        /// </summary>
        private void elementMenuItemPasteFromClipboard_Click_1(object sender, RoutedEventArgs e)
        {
            if (PasteClicked != null)
            {
                PasteClicked(this);
            }

            if (InlineMenuClosed != null)
            {
                InlineMenuClosed(this);
            }
        }
    }
}
