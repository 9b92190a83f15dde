/*
 * Maps files kept under a shared UNC folder to local URIs by reading and writing FileTriple rows
 * through m_filesContext, and copies or deletes the matching files and their directories on disk.
 * The constructor builds the root path \\machine\share from the machine name and the FilesUncPath
 * setting, and that root is used when storing files and when rebuilding relative paths. Lookups go
 * both ways, LocalUri to UncPath and UncPath to LocalUri, with the host written either as the
 * machine name or as "localhost". Each stored file gets its own new GUID-named directory, and
 * removal deletes the file and then that directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes;
using System.IO;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    internal class SemanticFSDataContext
    {
        /// <summary>
        /// Single data context shared by every query, insert and delete in this class; changes
        /// queued on it are written only when SubmitChanges is called.
        /// </summary>
        private ContextStorageDataContext m_filesContext;
        private ContextStorageModel m_ctxStorageModel;

        /// <summary>
        /// Root UNC folder for stored files, set once in InitializeFileStoreConnection, for example
        /// \\HOST1\Files when the machine is HOST1 and the setting is Files.
        /// </summary>
        private String m_filesUncPath = string.Empty;

        internal SemanticFSDataContext()
        {
            m_ctxStorageModel = new ContextStorageModel();
            InitializeFileStoreConnection();
        }

        private void InitializeFileStoreConnection()
        {
            m_filesUncPath = "\\\\" + Environment.MachineName + "\\" + Properties.Settings.Default.FilesUncPath;
            m_filesContext = new ContextStorageDataContext();
        }

        /// <summary>
        /// Runs the file-name search through m_filesContext and turns each returned UNC path into a
        /// local URI. Paths that do not exist on disk or have no matching row are dropped, so the
        /// list can hold fewer than resultsCount entries.
        /// </summary>
        internal List<String> FullTextSearchOnFileNames(String textQuery, int resultsCount)
        {
            List<String> localUriResults = new List<string>();
            List<SearchForFilesResult> uncPathResults = m_filesContext.SearchForFiles(textQuery, resultsCount).ToList();

            foreach (SearchForFilesResult sqlObject in uncPathResults)
            {
                // Column1 holds the UNC path of a hit; it is matched with either the "localhost"
                // or the machine-name form of the host.
                String uncPath = sqlObject.Column1;
                String localUri = String.Empty;
                if (TryConvertUncPathToLocalUri(uncPath, out localUri))
                {
                    localUriResults.Add(localUri);
                }
            }

            return localUriResults;
        }

        /// <summary>
        /// Runs the free-text content search and converts the hits the same way as
        /// FullTextSearchOnFileNames, except that the host is first rewritten to the machine name
        /// and the exact-match converter is used.
        /// </summary>
        internal List<String> FullTextSearchOnFiles(String textQuery, int resultsCount)
        {
            List<String> localUriResults = new List<string>();
            List<GetTopResultsForFreeTextQueryResult> uncPathResults = m_filesContext.GetTopResultsForFreeTextQuery(resultsCount, textQuery).ToList();
            foreach (GetTopResultsForFreeTextQueryResult sqlObject in uncPathResults)
            {
                String uncPath = sqlObject.Column1;
                // The search returns paths on "localhost"; swapping in the machine name lets
                // File.Exists and the stored UncPath comparison in TryConvertUncPathToLocalUri2
                // match, e.g. \\localhost\Files\g\a.txt becomes \\HOST1\Files\g\a.txt.
                String hostUncPath = uncPath.Replace("localhost", Environment.MachineName);
                String localUri = String.Empty;
                if (TryConvertUncPathToLocalUri2(hostUncPath, out localUri))
                {
                    localUriResults.Add(localUri);
                }
            }

            return localUriResults;
        }

        /// <summary>
        /// Returns true with the stream_id of the first result when the lookup finds any row;
        /// otherwise returns false with Guid.Empty.
        /// </summary>
        private bool TryGetStreamIdByUncPath(String uncFilePath, out Guid streamId)
        {
            bool result = false;
            streamId = Guid.Empty;
            List<GetStreamIdForUncPathResult> queryResults = m_filesContext.GetStreamIdForUncPath(uncFilePath).ToList();

            if (queryResults.Count() > 0)
            {
                streamId = queryResults.First().stream_id;
                result = true;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Resolves a local URI to a usable path from its first matching row. A rooted stored path
        /// is used as is and succeeds only if the file exists, while a relative one is joined to
        /// the share root. A URI with no row still returns true, with an empty path.
        /// </summary>
        internal bool TryConvertLocalUriToFileTriplePath(String localUri, out String uncPath)
        {
            bool returnValue = false;

            uncPath = String.Empty;
            String fileTriplePath = String.Empty;
            List<FileTriple> ffs = m_filesContext.FileTriples.Where(f => f.LocalUri == localUri).ToList();
            if (ffs.Count > 0)
            {
                FileTriple first = ffs.First();
                fileTriplePath = first.UncPath;
                // Rooted covers full UNC paths such as \\HOST1\Files\g\a.txt; a relative path such
                // as g\a.txt falls through to TryCreateUncPathFromFileTriplePath.
                if (Path.IsPathRooted(fileTriplePath))
                {
                    uncPath = fileTriplePath;
                    returnValue = File.Exists(uncPath);
                }
                else if (TryCreateUncPathFromFileTriplePath(fileTriplePath, out uncPath))
                {
                    returnValue = true;
                }
            }
            else//Item is not tracked in the file system yet.
            {
                uncPath = String.Empty;
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Unlike TryConvertLocalUriToFileTriplePath, it checks no files and always returns true;
        /// the caller tells a tracked item from an untracked one only by whether uncPath is empty.
        /// </summary>
        internal bool TryConvertLocalUriToUncPath(String localUri, out String uncPath)
        {
            bool returnValue = false;

            uncPath = String.Empty;

            List<FileTriple> ffs = m_filesContext.FileTriples.Where(f => f.LocalUri == localUri).ToList();
            if (ffs.Count > 0)
            {
                FileTriple first = ffs.First();
                uncPath = first.UncPath;
                // Stored paths may name the host as "localhost"; rewriting it to the machine name
                // gives the same form as m_filesUncPath.
                uncPath = uncPath.Replace("localhost", Environment.MachineName);
                returnValue = true;
            }
            else//Item is not tracked in the file system yet.
            {
                uncPath = String.Empty;
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Only the argument is lowercased before the comparison, so a match relies on the stored
        /// UncPath matching that lowercase form under the database comparison rules.
        /// </summary>
        internal bool TryConvertFileTriplePathToLocalUri(String fileTriplePath, out String localUri)
        {
            bool returnValue = false;
            var ffs = m_filesContext.FileTriples.Where(f => f.UncPath == fileTriplePath.ToLower()).ToList();
            if(ffs.Count > 0)
            {
                FileTriple first = ffs.First();
                localUri = first.LocalUri;
                returnValue = true;
            }
            else
            {
                localUri = String.Empty;
            }

            return returnValue;
        }

        /// <summary>
        /// Produces the Unc path from a relative file triple path which was stored in SQL SemanticFS.
        /// Note: File may not exist physically if the FileStream or SemanticFS are corrupted.
        /// </summary>
        /// <param name="fileTriplePath">Filename with extension should be included: xxx/xxx.ext.</param>
        /// <param name="uncPath">out: contains result Unc Path of the file.</param>
        /// <returns>True if the file exists at the resulting Unc path.</returns>
        internal bool TryCreateUncPathFromFileTriplePath(String fileTriplePath, out String uncPath)
        {
            bool result = false;
            uncPath = String.Empty;

            // For machine HOST1, setting Files and fileTriplePath g\a.txt this gives
            // \\HOST1\Files\g\a.txt; uncPath is returned even when the file is missing and the
            // result is false.
            uncPath = "\\\\" + Environment.MachineName + "\\" + Properties.Settings.Default.FilesUncPath + "\\" + fileTriplePath;

            if (File.Exists(uncPath))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Succeeds only when the file exists on disk and a row's UncPath equals the lowercased
        /// argument, with no host rewriting; otherwise it returns false and an empty URI.
        /// </summary>
        internal bool TryConvertUncPathToLocalUri2(String uncFilePath, out String localUri)
        {
            bool returnValue = false;

            localUri = String.Empty;
            if (File.Exists(uncFilePath))
            {
                var ffs = m_filesContext.FileTriples.Where(f => f.UncPath == uncFilePath.ToLower()).ToList();

                if (ffs.Count > 0)
                {
                    FileTriple firstMatch = ffs.First();
                    localUri = firstMatch.LocalUri;
                    returnValue = true;
                }
            }

            return returnValue;
        }

        internal bool TryConvertUncPathToLocalUri(String uncFilePath, out String localUri)
        {
            bool returnValue = false;

            localUri = String.Empty;
            if (File.Exists(uncFilePath))
            {
                // Both the path and the machine name are lowercased before replacing, so the host
                // matches regardless of case: \\HOST1\Files\a.txt gives \\localhost\files\a.txt,
                // and the query also accepts \\host1\files\a.txt.
                String newUncFilePath = uncFilePath.ToLower().Replace(Environment.MachineName.ToLower(), "localhost".ToLower());

                var ffs = m_filesContext.FileTriples.Where(f => f.UncPath == newUncFilePath.ToLower() || f.UncPath == uncFilePath.ToLower()).ToList();

                if (ffs.Count > 0)
                {
                    FileTriple firstMatch = ffs.First();
                    localUri = firstMatch.LocalUri;
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Walks every row, and for each row whose resolved file exists it deletes the file, then
        /// its directory, and queues the row for deletion. All deletions are committed by one
        /// SubmitChanges at the end. The return value counts rows whose resolved path is not on
        /// disk; rows for which the lookup returns nothing are neither removed nor counted.
        /// </summary>
        internal int ClearSemanticFileSystem()
        {
            int unremovableFilesCount = 0;

            Table<FileTriple> fileTriples = m_filesContext.FileTriples;
            foreach (FileTriple fileTriple in fileTriples)
            {
                // The stream_id of the row is turned back into a UNC path by the data context, and
                // only the first result is used.
                List<GetUncPathForStreamIdResult> uncPaths = m_filesContext.GetUncPathForStreamId(fileTriple.stream_id, 2).ToList();
                if (uncPaths.Count > 0)
                {
                    GetUncPathForStreamIdResult uncPath = uncPaths.First();
                    String uncPathValue = uncPath.Column1;

                    if (File.Exists(uncPathValue))
                    {
                        FileInfo fileInfo = new FileInfo(uncPathValue);
                        String directoryOfFileToRemove = fileInfo.DirectoryName;
                        File.Delete(uncPathValue);

                        // Directory.Delete without the recursive flag throws unless the directory
                        // is empty, so this relies on the one-file-per-GUID-directory layout made
                        // by TryRememberLocalFile.
                        Directory.Delete(directoryOfFileToRemove);
                        m_filesContext.FileTriples.DeleteOnSubmit(fileTriple);
                    }
                    else
                    {
                        // Rows counted here stay in the table because they are not queued for
                        // deletion.
                        unremovableFilesCount++;
                    }
                }
            }

            m_filesContext.SubmitChanges();

            return unremovableFilesCount;
        }

        /// <summary>
        /// Adds a file to the FileTriple system.  This will create a copy of the local file at the destination.
        /// </summary>
        /// <param name="localFilePath">Path of the local file to store.</param>
        /// <param name="localUri">The output parameter for the local URI of the stored file</param>
        /// <returns>True if the file was stored and indexed.</returns>
        internal bool TryRememberLocalFile(String localFilePath, out String localUri)
        {
            return TryRememberLocalFile(localFilePath, false, out localUri);
        }

        /// <summary>
        /// Copies an existing local file into a new GUID-named directory under the share root, then
        /// inserts a FileTriple row for the copy and submits it at once. Returns false when the
        /// source file or the share root does not exist, or when the copy or insert throws.
        /// </summary>
        internal bool TryRememberLocalFile(String localFilePath, bool asCopy, out String localUri)
        {
            bool indexedNewFile = false;
            String uncPath = String.Empty;
            localUri = String.Empty;

            if (File.Exists(localFilePath))
            {
                FileInfo existingFileInfo = new FileInfo(localFilePath);
                if (Directory.Exists(m_filesUncPath))
                {
                    //-- Guid is a unique directory for the file system operation on this transaction.
                    Guid guid = Guid.NewGuid();

                    String uncDirectoryWithGuid = m_filesUncPath + "\\" + guid.ToString();
                    // A new directory per call keeps names apart, so two files named a.txt never
                    // collide and File.Copy without overwrite does not fail on an existing target.
                    Directory.CreateDirectory(uncDirectoryWithGuid);//-- now: uncDirectoryWithGuid becomes our writeable target path.

                    String uncTargetFilePath = string.Empty;

                    if (asCopy)
                    {
                        String fileNameWithoutExtension = Path.GetFileNameWithoutExtension(existingFileInfo.FullName);
                        // report.docx becomes report - Copy.docx in the new directory.
                        uncTargetFilePath = uncDirectoryWithGuid + "\\" + fileNameWithoutExtension + " - Copy" + existingFileInfo.Extension;
                    }
                    else
                    {
                        uncTargetFilePath = uncDirectoryWithGuid + "\\" + existingFileInfo.Name;
                    }

                    try
                    {
                        File.Copy(existingFileInfo.FullName, uncTargetFilePath);

                        uncPath = uncTargetFilePath;

                        FileTriple ftNew = new FileTriple();
                        // stream_id is a separate new GUID, not the directory GUID; the directory
                        // GUID goes into the local URI instead.
                        ftNew.stream_id = Guid.NewGuid();
                        ftNew.DisplayName = existingFileInfo.Name;
                        // The local URI is built from the target path and the directory GUID, and
                        // it is what callers later use to find this row.
                        ftNew.LocalUri = m_ctxStorageModel.GenerateLocalUriForFile(uncPath, guid);
                        ftNew.UncPath = uncPath;

                        m_filesContext.FileTriples.InsertOnSubmit(ftNew);
                        m_filesContext.SubmitChanges();
                        // localUri is set only after SubmitChanges returns, so a failed insert
                        // leaves it empty and the method returns false.
                        localUri = ftNew.LocalUri;

                        indexedNewFile = true;
                    }
                    catch (Exception ) { }
                }
            }

            return indexedNewFile;
        }

        /// <summary>
        /// Removes the first row matching the local URI, together with its file and directory.
        /// Returns false, leaving the row in place, when no row matches or the stored file no
        /// longer exists.
        /// </summary>
        internal bool TryForgetStoredFile(String localUri)
        {
            bool result = false;
            Table<FileTriple> fileTriples = m_filesContext.FileTriples;
            var removableTriples = (from t in fileTriples where t.LocalUri == localUri select t).ToList();
            if (removableTriples.Count > 0)
            {
                FileTriple removableFile = removableTriples.First();
                String uncPathToRemovableFile = removableFile.UncPath;
                if (File.Exists(uncPathToRemovableFile))//--handle case where file by stream-file name has been removed.
                {
                    FileInfo fileInfo = new FileInfo(uncPathToRemovableFile);
                    String uncDirName = fileInfo.DirectoryName;
                    // Failures while deleting the file or directory are ignored, so the row is
                    // still removed and the method still returns true.
                    try
                    {
                        File.Delete(uncPathToRemovableFile);
                        Directory.Delete(uncDirName);
                    }
                    catch { }

                    m_filesContext.FileTriples.DeleteOnSubmit(removableFile);
                    m_filesContext.SubmitChanges();

                    result = true;
                }
            }

            return result;
        }
    }
}
