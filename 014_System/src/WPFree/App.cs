/*
 * Hosts a WPF window loaded from XAML through the VFS, so layouts and their images can come from
 * disk or from memory. Start builds the window, hooks the view model on Loaded, sets an optional
 * icon and runs the message loop. The static helpers load XAML, attach images listed in a
 * companion "-i" file as resources, and search the visual tree.
 */
using System.Windows;
using System.IO;
using System.VFS;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System;

namespace WPFree  {
    public class App : Application {

        /// <summary>
        /// This call blocks in Run until the application shuts down. The Log is disposed only after
        /// that, so it spans the whole session.
        /// </summary>
        public void Start(IViewModel viewModel, string xamlFile, string icoFile) {
            using (var log = new Log()) {
                Exit += new ExitEventHandler(Application_Exit);

                // Create the main window, set the data context and show the window
                MainWindow = App.LoadXamlWithImages<Window>(xamlFile);
                // SetWindow waits for the Loaded event, so the view model receives a window that
                // has already loaded. A null view model is skipped.
                MainWindow.Loaded += (s, e) => {
                    if(viewModel!=null)
                        viewModel.SetWindow(MainWindow);
                };
                try {
                    // The icon is checked with System.IO.File rather than the VFS, so it must
                    // exist on disk. A failure is only traced, and the window still shows.
                    if (System.IO.File.Exists(icoFile)) {
                        System.Uri iconUri = new Uri(icoFile, UriKind.RelativeOrAbsolute);
                        // Set the icon
                        MainWindow.Icon = BitmapFrame.Create(iconUri);
                    }
                } catch (Exception ex) {
                    // DataBinding and other fails are reported via Trace
                    Trace.WriteLine(string.Format("! EXCEPTION: {0}", ex));
                }
                MainWindow.Show();
                MainWindow.Activate();

                this.Run();
            }
        }

        public static void Stop() {
            // APP-Shutdown
        }

        private void Application_Exit(object sender, System.Windows.ExitEventArgs e) {
            App.Stop();
        }

        #region static helper

        public static T LoadXaml<T>(Stream iStream)
        {
            T res = default(T);
            res = (T)XamlReader.Load(iStream);
            return res;
        }

        public static T LoadXaml<T>(string fileName)
        {
            T res = default(T);
            // Because the file is opened through System.VFS.File, this reads either a mounted
            // in-memory entry or a disk file. The stream is closed once parsing ends.
            using (Stream stream = System.VFS.File.OpenRead(fileName)) {
                res = (T)XamlReader.Load(stream);
            }
            return (T)(res);
        }

        public static T LoadXamlWithImages<T>(string fileName) where T:FrameworkElement {
            T res = LoadXaml<T>(fileName);
                string directoryPath = System.VFS.Path.GetDirectoryName(fileName);
                // For example, "ui/main.xaml" pairs with "ui/main.xaml-i". Without that file, the
                // element is returned exactly as loaded.
                string xamlResourcesFileName = fileName + "-i";
                if (System.VFS.File.Exists(xamlResourcesFileName)) {
                    string[] lines = System.VFS.File.ReadAllLines(xamlResourcesFileName);
                    foreach (string line in lines) { 
                        string[] kv = line.Trim().Split2KeyValue();
                        string key = kv[0].Trim();
                        string path = kv[1].Trim();
                        // Lines missing either a key or a path are skipped, and so are images
                        // whose file is absent. A repeated key makes Resources.Add throw.
                        if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(path)) {
                            // For "ui/main.xaml" and "img/logo.png", System.IO.Path.Combine yields
                            // "ui\img/logo.png". MemoryFS still finds that path by turning the
                            // backslash into a slash.
                            string imgFileName = System.VFS.Path.Combine(directoryPath, path);
                            if (System.VFS.File.Exists(imgFileName)) {
                                using (Stream stream = System.VFS.File.OpenRead(imgFileName)) {
                                    var imgSource = new BitmapImage();
                                    imgSource.BeginInit();
                                    // OnLoad decodes the whole image during EndInit, so the bitmap
                                    // stays usable after the using block disposes the stream.
                                    imgSource.CacheOption = BitmapCacheOption.OnLoad;
                                    // Note: StreamSource must be between BeginInit and EndInit(), otherwise it gets ignored.
                                    imgSource.StreamSource = stream;
                                    imgSource.EndInit();
                                    res.Resources.Add(key, imgSource);
                                }
                            }
                        }
                    }
                }
            return res;
        }

        public static ResourceDictionary LoadResourceDictionary(string fileName) {
            ResourceDictionary res = LoadXaml<ResourceDictionary>(fileName);
                string directoryPath = System.VFS.Path.GetDirectoryName(fileName);
                string xamlResourcesFileName = fileName + "-i";
                if (System.VFS.File.Exists(xamlResourcesFileName)) {
                    string[] lines = System.VFS.File.ReadAllLines(xamlResourcesFileName);
                    foreach (string line in lines) { 
                        string[] kv = line.Trim().Split2KeyValue();
                        string key = kv[0].Trim();
                        string path = kv[1].Trim();
                        // Only the path is checked here, so an entry with an empty key is still
                        // added under that empty key.
                        if(!string.IsNullOrEmpty(path)) {
                            string imgFileName = System.VFS.Path.Combine(directoryPath, path);
                            if (System.VFS.File.Exists(imgFileName)) {
                                using (Stream stream = System.VFS.File.OpenRead(imgFileName)) {
                                    var image = new BitmapImage();
                                    image.BeginInit();
                                    image.CacheOption = BitmapCacheOption.OnLoad;
                                    // Note: StreamSource must be between BeginInit and EndInit(), otherwise it gets ignored.
                                    image.StreamSource = stream;
                                    image.EndInit();
                                    res.Add(key, image);
                                }
                            }
                        }
                    }
                }
            return res;
        }

        /// <summary>
        /// Searches the visual tree depth-first in pre-order. It returns the first FrameworkElement
        /// of type T whose Name matches, or null when none does.
        /// </summary>
        public static T FindByTypeAndName<T>(DependencyObject o, String name) where T : DependencyObject {
            var c = o as FrameworkElement;
            if(c != null && c is T && c.Name == name)
                return o as T;
            for(int i = 0 ;i < VisualTreeHelper.GetChildrenCount (o) ;i++) {
                var c2 = VisualTreeHelper.GetChild (o, i);
                T r = FindByTypeAndName<T>(c2, name);
                if(r != null) 
                    return r;
            }
            return default(T);
        }
        #endregion static helper
    }

}
