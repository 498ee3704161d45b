using RCEngineLib;
using System;

namespace Valletra.RCPlugin.RcBurnSupport
{
    /// <summary>
    /// Represents a single list item.
    /// </summary>
    public class FileListItem
    {
        private string _Path;
        private string _DisplayText;
        private FileErrorType _Error;

        /// <summary>
        /// Constructs a default instance of the FileListItem class.
        /// </summary>
        public FileListItem()
        {
            // Path and display text stay null; ErrorText then loads the message for the error type
            // on first read.
            _Error = FileErrorType.FET_None; // Default to no error.
        }

        /// <summary>
        /// Constructs an instance of the FileListItem for a specific path.
        /// </summary>
        /// <param name="path">Path of the file.</param>
        /// <param name="error">Error associated with the file.</param>
        public FileListItem( string path, FileErrorType error )
        {
            _Path = path;
            _Error = error;
        }


        /// <summary>
        /// Constructs an instance of the FileListItem for a specific path.
        /// </summary>
        /// <param name="path">Path of the file.</param>
        /// <param name="error">Error associated with the file.</param>
        /// <param name="displayText">The display text of the error, if not the default.</param>
        public FileListItem( string path, FileErrorType error, String displayText )
        {
            _Path = path;
            _Error = error;
            _DisplayText = displayText;
        }

        /// <summary>
        /// Gets or sets the path for the file.
        /// </summary>
        /// <value>Path for the file.</value>
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        /// <summary>
        /// Gets or sets the error text for the file.
        /// </summary>
        /// <value>Error text for the file.</value>
        public string ErrorText
        {
            get
            {
                // The text for an error type is loaded once and cached in _DisplayText; changing
                // Error afterwards does not refresh it unless ErrorText is cleared first.
                if (String.IsNullOrEmpty(_DisplayText))
                {
                    switch (this.Error)
                    {
                        case FileErrorType.FET_InvalidChars:
                            _DisplayText = DiscTaskHelper.LoadString("RcsErrInvalidChars");
                            break;
                        case FileErrorType.FET_FileBusy:
                            _DisplayText = DiscTaskHelper.LoadString("RcsErrFileBusy");
                            break;
                        case FileErrorType.FET_FileMissing:
                            _DisplayText = DiscTaskHelper.LoadString("RcsErrFileMissing");
                            break;
                        case FileErrorType.FET_FileSizeTooLarge:
                            _DisplayText = DiscTaskHelper.LoadString("RcsErrFileSizeTooLarge");
                            break;
                        case FileErrorType.FET_ISONamesFile31Chars:
                            // These numbers are passed unchanged to the localised name-length
                            // message.
                            _DisplayText = DiscTaskHelper.LoadString("RcsErrFileNameTooLong", "31");
                            break;
                        case FileErrorType.FET_ISONamesFile63Chars:
                            _DisplayText = DiscTaskHelper.LoadString("RcsErrFileNameTooLong", "63");
                            break;
                        case FileErrorType.FET_ISONamesFile128Chars:
                            _DisplayText = DiscTaskHelper.LoadString("RcsErrFileNameTooLong", "128");
                            break;
                        case FileErrorType.FET_ISONamesFile254Chars:
                            _DisplayText = DiscTaskHelper.LoadString("RcsErrFileNameTooLong", "254");
                            break;
                        case FileErrorType.FET_FolderTooDeep:
                        case FileErrorType.FET_OpticalFolderOrFile:
			                case FileErrorType.FET_FileSetTooLarge:
                        case FileErrorType.FET_TotalSizeTooLarge:
                        case FileErrorType.FET_DVDTotalSizeTooLarge:
                        default:
                            // These types have no per-file message and return null; since the
                            // cache stays empty, the lookup is simply repeated on every read.
                            _DisplayText = null;
                            break;
                    }
                }
                return _DisplayText;

            }
            set
            {
                _DisplayText = value;
            }
        }

        /// <summary>
        /// Gets or sets the error for the file.
        /// </summary>
        /// <value>Error for the file.</value>
        public FileErrorType Error
        {
            get { return _Error; }
            set { _Error = value; }
        }

        /// <summary>
        /// Gets the file name from the file path.
        /// </summary>
        /// <value>File name of the file.</value>
        public string FileName
        {
            // A null path gives a null file name.
            get { return System.IO.Path.GetFileName( _Path ); }
        }
    }
}
