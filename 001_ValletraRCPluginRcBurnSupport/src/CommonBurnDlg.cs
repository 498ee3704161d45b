using System;
using System.Windows;
using Valletra.WPF.Windows;
using System.Text;
using RCEngineLib;
using UTrace = Sonic.UTrace.UTrace;

namespace Valletra.RCPlugin.RcBurnSupport
{
    /// <summary>
    /// Defines a class that holds common user interface routines and settings.
    /// By using this class, common functionality can be shared by series of
    /// tasks that are related in some manner.
    /// </summary>
    /// <remarks>
    /// For example, if you are creating a number of tasks that perform similar
    /// burning functions, you can define a class that both encapsulates the
    /// settings for each of those tasks, and the dialog behavior that is common
    /// across multiple tasks.
    /// </remarks>
    public static class CommonBurnDlg
    {
        /// <summary>
        /// Displays the UI to prompt the user to insert a valid source disc into the recorder.
        /// It will only check to see if there is media in the recorder that is valid.  It will not
        /// check for any other media attributes.
        /// </summary>
        /// <param name="drive">The drive to display media information for.</param>
        /// <returns>OK or Cancel depending on the buttons pressed.</returns>
        public static MessageBoxResult PromptForMedia(DrivePx drive, NeedMediaType MediaNeeded)
        {
            // An empty CustomText means the helper builds its own message from the media checks;
            // any non-empty text replaces that message only in the blank-media branch.
            return PromptForMediaWithText(drive, "", MediaNeeded);
        }

        /// <summary>
        /// Displays the UI to prompt the user to insert a valid source disc into the recorder.
        /// It will only check to see if there is media in the recorder that is valid.  It will not
        /// check for any other media attributes.
        /// </summary>
        /// <param name="drive">The drive to display media information for.</param>
        /// <param name="CustomText">Text to display instead of the defaul text</param>
        /// <returns>OK or Cancel depending on the buttons pressed.</returns>
        public static MessageBoxResult PromptForMediaWithText(DrivePx drive, string CustomText, NeedMediaType MediaNeeded)
        {
            // Call the common helper function with bForceMediaInvalid == false
            return PromptForMediaHelper(drive, CustomText, MediaNeeded, false);
        }

        /// <summary>
        /// This function holds the actual low-level details of the media prompt dialog. It is actually
        /// recursive in that can call itself a second time if the need arises to force the user to remove
        /// and reinsert the media of if the conditions for needing new media otherwise change.
        /// </summary>
        /// <param name="drive">The drive to display the media insertion dialog for.</param>
        /// <param name="CustomText">A custom message to be displayed instead of the default message.</param>
        /// <param name="MediaNeeded">A combination of flags that indicate what the caller is trying to do and hence,
        /// what kind of media is needed.</param>
        /// <param name="bForceMediaInvalid">A flag which if set will force the function to treat the media
        /// as invalid even if it might really be valid.</param>
        /// <returns>Cancel, OK or No, as if the user had pressed one of the corresponding buttons in the dialog.</returns>
        private static MessageBoxResult PromptForMediaHelper(DrivePx drive, string CustomText, NeedMediaType MediaNeeded, bool bForceMediaInvalid)
        {
            // By default the return value is Cancel.  It has to be set to OK for the final
            // MessageBoxWindow.Show to return OK.  An exception will also return Cancel.
            MessageBoxResult MBResult = MessageBoxResult.Cancel;

            // Any exception from the engine or the dialogs is logged below and the method then
            // returns Cancel, so callers treat a failure the same as the user backing out.
            try
            {
                // Get the latest media info
                string ErrorText;
                // An unavailable drive returns Cancel at once without showing any dialog, so
                // callers cannot tell this apart from a user cancel.
                if (!drive.IsAvailable(out ErrorText))
                {
                    return MBResult;
                }
                DiscInfoType DiscInfo = DiscInfoType.diTOC;
                DiscPx MediaInfo = new DiscPxClass();

                // Invalid the media if necessary.
                if (!bForceMediaInvalid)
                {
                    // On the forced-invalid pass the disc is not read at all, so every check below
                    // sees an empty, invalid disc and falls through to an insert prompt.
                    MediaInfo = drive.get_Disc(DiscInfo);
                }
                else
                {
                    // Setting Cached Media to a brand new, empty instance will essentially force
                    //  it to be invalid the next time it is queried.
                    MediaInfo = new DiscPxClass();
                }

                // Get special strings that may apply
                String supplementalDiscString = "";

                // A valid disc with no physical type and no usable logical type gets the
                // invalid-disc note; it is appended to the prompt only in the final branch, and
                // only when the disc also reports Blank.
                if( MediaInfo.Valid
                    &&  MediaInfo.PhysicalType == MediaPhysicalType.MPT_None
                    &&  ( ( MediaInfo.LogicalType == MediaLogicalType.MLT_None )
                        ||  ( MediaInfo.LogicalType == MediaLogicalType.MLT_Not_Applicable ) ) )
                {
                    supplementalDiscString += DiscTaskHelper.LoadString("RcsDiscInvalid");
                    supplementalDiscString += "\n";
                }
                else if ((MediaInfo.Valid == true) && ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK) != 0) &&
                            ((MediaInfo.LogicalType != MediaLogicalType.MLT_None) && (MediaInfo.LogicalType != MediaLogicalType.MLT_Blank)))
                {
                    supplementalDiscString += DiscTaskHelper.LoadString("RcsDiscNotBlank");
                    supplementalDiscString += " ";
                }


                // Boolean to check if function returns and if the media is in drive is valid.
                bool bIsMediaValid = false;
                string sAlertText = "";

                // First check whether the drive can work with this disc. Eject it if that is not the case.
                if ( MediaInfo.Valid && !MediaInfo.RWCompatible )
                {
                    // Get the message for the incompatible disc; eject the disc; update return variable.
                    sAlertText = DiscTaskHelper.LoadString("RcsHSCDRW");
                    // The incompatible disc is ejected before the dialog opens, so the user can
                    // swap it while the prompt is showing.
                    drive.Eject(false);
                    MBResult = MessageBoxWindow.Show(sAlertText, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
                }
                else if ( (MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK) != 0)
                {
                    bIsMediaValid = false;

                    // The order of these tests matters because several flags can be set together;
                    // the first matching branch wins, so ANYALL overrides every narrower
                    // blank-media flag below it.
                    if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_ANYALL) != 0) // All disc types supported
                    {
                        if (MediaInfo.Valid && MediaInfo.Erasable)
                        {
                            bIsMediaValid = true;
                        }
                        else
                        {
                            sAlertText = DiscTaskHelper.LoadString("RcsInsertBlankDisc");
                        }
                    }
                    else if ( ( MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_CD ) != 0 ) 
                    {
                        
                        // Unlike its sibling branches this test does not check Valid, so it relies
                        // on the flag values an empty disc object reports.
                        if ( MediaInfo.Erasable && !MediaInfo.DVD && !MediaInfo.BD )
                            bIsMediaValid = true;
                        else
                            sAlertText = DiscTaskHelper.LoadString( "RcsInsertBlank", "CD", "{0}" );
                    }
                    else if( ( MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVD9 ) != 0 )
                    {
                        if( MediaInfo.Valid
                            &&  MediaInfo.Erasable
                            &&  MediaInfo.DVD9 )
                        {
                            bIsMediaValid = true;
                        }
                        else
                        {
                            // Fudge factor here. Very old engines only support DVD+/-R PRL, but now we list this as "DVD+R DL" and
                            //  "DVD-R DL", depending on how we're doing this operation.

                            if( ( MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDPLUSR_DL ) != 0 )
                            {
                                // The "{0}" argument keeps a placeholder in the loaded text so the
                                // drive description can be filled in later by AppendFormat.
                                sAlertText = DiscTaskHelper.LoadString( "RcsInsertBlank", "DVD+R DL", "{0}" );
                            }
                            else if( ( MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDMINUSR_DL ) != 0 )
                            {
                                sAlertText = DiscTaskHelper.LoadString( "RcsInsertBlank", "DVD-R DL", "{0}" );
                            }
                            else
                            {
                                sAlertText = DiscTaskHelper.LoadString( "RcsInsertBlank", "DVD R DL", "{0}" );
                            }
                        }
                    }
                    else if ( ( MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVD ) != 0 && ( MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDRW ) != 0) 
                    {
                        if (MediaInfo.Valid && MediaInfo.Erasable && MediaInfo.DVD)
                            bIsMediaValid = true;
                        else
                            sAlertText = DiscTaskHelper.LoadString("RcsInsertBlank", "DVD RW", "{0}");
                    }
                    else if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDPLUSR_DL) != 0) 
                    {
                        // When write-once is requested together with a dual-layer flag,
                        // bIsMediaValid stays false, so the user is always asked to insert a disc
                        // and a rewritable disc already in the drive is never offered for erasing.
                        if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVD_R) != 0) 
                        {
                            sAlertText = DiscTaskHelper.LoadString("RcsInsertBlankAODisc", "DVD+R", "{0}");
                        }
                        else if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDRW) != 0) 
                        {
                            if (MediaInfo.Valid && MediaInfo.Erasable && MediaInfo.PhysicalType == MediaPhysicalType.MPT_Optical_DVD_Plus_DualLayer)
                                bIsMediaValid = true;
                            else
                                sAlertText = DiscTaskHelper.LoadString("RcsInsertBlank", "DVD+RW", "{0}");
                        }
                        else
                        {
                            if (MediaInfo.Valid && MediaInfo.Erasable && MediaInfo.PhysicalType == MediaPhysicalType.MPT_Optical_DVD_Plus_DualLayer)
                                bIsMediaValid = true;
                            else
                                sAlertText = DiscTaskHelper.LoadString("RcsInsertBlank", "DVD+R/RW", "{0}");
                        }
                    }
                    else if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDMINUSR_DL) != 0) 
                    {
                        if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVD_R) != 0) 
                        {
                            sAlertText = DiscTaskHelper.LoadString("RcsInsertBlankAODisc", "DVD-R", "{0}");
                        }
                        else if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDRW) != 0) 
                        {
                            if (MediaInfo.Valid && MediaInfo.Erasable && MediaInfo.PhysicalType == MediaPhysicalType.MPT_Optical_DVD_Minus_DualLayer)
                                bIsMediaValid = true;
                            else
                                sAlertText = DiscTaskHelper.LoadString("RcsInsertBlank", "DVD-RW", "{0}");
                        }
                        else
                        {
                            if (MediaInfo.Valid && MediaInfo.Erasable && MediaInfo.PhysicalType == MediaPhysicalType.MPT_Optical_DVD_Minus_DualLayer)
                                bIsMediaValid = true;
                            else
                                sAlertText = DiscTaskHelper.LoadString("RcsInsertBlank", "DVD-R/RW", "{0}");
                        }
                    }
                    else if ( ( MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVD_R ) != 0 || ( ( MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDMINUSR ) != 0 && ( MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDPLUSR ) != 0 ) ) 
                    {
                        sAlertText = DiscTaskHelper.LoadString("RcsInsertBlankAODisc", "DVD R", "{0}");
                    }
                    else if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDMINUSR) != 0) 
                    {
                        // A DVD-R or DVD+R request alone never marks the media valid; it only
                        // picks between an insert prompt and the not-supported text.
                        if (MediaInfo.Valid && MediaInfo.PhysicalType == MediaPhysicalType.MPT_None)
                            sAlertText = DiscTaskHelper.LoadString("RcsInsertBlankAODisc", "DVD-R", "{0}");
                        else
                            sAlertText = DiscTaskHelper.LoadString("RcsNotSupported");
                    }
                    else if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDPLUSR) != 0) 
                    {
                        if (MediaInfo.Valid && MediaInfo.PhysicalType == MediaPhysicalType.MPT_None)
                            sAlertText = DiscTaskHelper.LoadString("RcsInsertBlankAODisc", "DVD+R", "{0}");
                        else
                            sAlertText = DiscTaskHelper.LoadString("RcsNotSupported");
                    }
                    else if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVD) != 0) 
                    {
                        if (MediaInfo.Valid && MediaInfo.Erasable && MediaInfo.DVD)
                            bIsMediaValid = true;
                        else
                            sAlertText = DiscTaskHelper.LoadString("RcsInsertBlankAODisc", "DVD", "{0}");
					}
                    else if (((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_BDSTANDARD) != 0) || (((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_BD) != 0) && ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_BDRW) != 0))) 
                    {
                        if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_BDWRITEONCE) != 0) 
                        {
                            sAlertText = DiscTaskHelper.LoadString("RcsInsertBlank", "BD-R", "{0}");
                        }
                        else 
                        {
                            if (MediaInfo.Valid && MediaInfo.Erasable && MediaInfo.PhysicalType == MediaPhysicalType.MPT_Optical_BD_RE_DL)
                                bIsMediaValid = true;
                            else
                                sAlertText = DiscTaskHelper.LoadString("RcsInsertBlank", "BD-R/RE", "{0}");
                        }
                    }
                    else
                        sAlertText = DiscTaskHelper.LoadString("RcsNotSupported");

                    // Should we ask the user whether she wants to erase or format the disc
                    //  that is in the drive?
                    if (bIsMediaValid) 
                    {
                        String sEraseText = "";
                        // Format is offered instead of erase only when the caller allows
                        // DVD-RW/ROM and the disc reports the DVD minus dual-layer type; every
                        // other case uses the CD-RW erase wording and the erase task.
                        bool bDiscIsDVD = ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DVDRWROM) != 0) && (MediaInfo.PhysicalType == MediaPhysicalType.MPT_Optical_DVD_Minus_DualLayer);
                        if (bDiscIsDVD == true)
                            sEraseText = DiscTaskHelper.LoadString("RcsFormatNonBlankDVDRW");
                        else
                            sEraseText = DiscTaskHelper.LoadString("RcsFormatNonBlankCDRW");
                        MBResult = MessageBoxWindow.Show(sEraseText, MessageBoxButton.YesNo, MessageBoxImage.Question);
                        // With this flag the caller does the erase itself, so Yes is only
                        // translated to OK and no tools dialog is shown.
                        if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BLANK_DIFFERENT_UDF_BLOCK_SIZES) != 0) 
                        {
                            if (MBResult == MessageBoxResult.Yes)
                                MBResult = MessageBoxResult.OK;
                            else 
                                MBResult = MessageBoxResult.Cancel;
                        }
                        else 
                        {
                            if (MBResult == MessageBoxResult.Yes) 
                            {
                                DiscToolsDlg discToolsDlg;
                                if (bDiscIsDVD == true)
                                    discToolsDlg = new DiscToolsDlg(drive, ToolTaskType.TT_Format);
                                else
                                    discToolsDlg = new DiscToolsDlg(drive, ToolTaskType.TT_Erase);
                                discToolsDlg.ShowDialog();
                                // A user cancel inside the tools dialog counts as Cancel, with no
                                // error shown, since the disc was not erased.
                                if (discToolsDlg.DiscToolsDlgResult != DiscToolsDlgResult.Success && discToolsDlg.DiscToolsDlgResult != DiscToolsDlgResult.UserCancelled) 
                                {
                                    if (discToolsDlg.DiscToolsDlgResult == DiscToolsDlgResult.IncompatibleMedia)
                                        MessageBoxWindow.Show(DiscTaskHelper.LoadString("RcsErrIncompatibleMedia"), MessageBoxButton.OK, MessageBoxImage.Error);
                                    else
                                        MessageBoxWindow.Show(DiscTaskHelper.LoadString("RcsErrErase"), MessageBoxButton.OK, MessageBoxImage.Error);

                                    MBResult = MessageBoxResult.Cancel;
                                }
                                else if (discToolsDlg.DiscToolsDlgResult == DiscToolsDlgResult.UserCancelled)
                                    MBResult = MessageBoxResult.Cancel;
                                else 
                                    MBResult = MessageBoxResult.OK;
                            }
                            else 
                                MBResult = MessageBoxResult.Cancel;
                        }

                        // Check the result, prompt again with the media treated as invalid if needed
                        if( MBResult == MessageBoxResult.Cancel )
                        {
                            // After a Cancel the disc is ejected and the helper calls itself with
                            // the media forced invalid; that pass can never reach this branch
                            // again, so the recursion goes at most one level deep.
                            drive.Eject( false );
                            return PromptForMediaHelper( drive, CustomText, MediaNeeded, true );
                        }
                    }
                    else 
                    {
                        StringBuilder sAlert = new StringBuilder();
                        if (String.IsNullOrEmpty(CustomText)) 
                        {
                            // Build message
                            sAlert.AppendFormat(sAlertText, drive.Description);
                            sAlert.AppendLine();
                            sAlert.Append(DiscTaskHelper.GetSupportedMediaString(drive));
                        }
                        else 
                        {
                            sAlert.Append(CustomText);
                        }
                        drive.Eject(false);
                        MBResult = MessageBoxWindow.Show(sAlert.ToString(), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                    }
                }
                else if ((MediaNeeded & NeedMediaType.NEED_MEDIA_BD_FINALIZE) != 0)
                {
                    String sAlert = "";
                    if (drive.BDRecorder)
                        sAlert = DiscTaskHelper.LoadString("RcsInsertFinalizeAppendBDMedia");
                    else
                        sAlert = DiscTaskHelper.LoadString("RcsInsertFinalizeAppendMedia");
                    
                    drive.Eject(false);
                    MBResult = MessageBoxWindow.Show(sAlert, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                }
                else if ((MediaNeeded & NeedMediaType.NEED_MEDIA_ERASE) != 0)
                {
                    string sAlert = DiscTaskHelper.LoadString("RcsInsertErase", drive.Description);
                    drive.Eject(false);
                    MBResult = MessageBoxWindow.Show(sAlert, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                }
                else if ((MediaNeeded & NeedMediaType.NEED_MEDIA_APPENDABLE) != 0)
                {
                    string sAlert = DiscTaskHelper.LoadString("RcsInsertDataAppendMedia");
                    drive.Eject(false);
                    MBResult = MessageBoxWindow.Show(sAlert, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                }
                else
                {
                    // Code for that is common to all media validity checks excplicitly listed. This would be the case
                    //  when inserting an arbitrary blank disc, among other things.
                    StringBuilder sAlert = new StringBuilder();
                    if (MediaInfo.Valid && MediaInfo.Blank)
                    {
                        // A blank disc that reached this branch is still unsuitable, so the user
                        // sees the no-blank-media wording rather than a plain insert request.
                        sAlert.Append(DiscTaskHelper.LoadString("RcsInsertNoBlankMedia", drive.Description));
                    }
                    else
                    {
                        sAlert.Append(DiscTaskHelper.LoadString("RcsInsertDisc", drive.Description));
                    }
                    drive.Eject(false);

                    // Put the supplemental message at the end of the string.
                    if( MediaInfo.Valid 
                        && MediaInfo.Blank
                        && !String.IsNullOrEmpty( supplementalDiscString ) )
                    {
                        sAlert.AppendLine();
                        sAlert.Append( supplementalDiscString );
                    }

                    // Prompt!
                    MBResult = MessageBoxWindow.Show(sAlert.ToString(), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                }

            }
            catch (Exception ex)
            {
                UTrace.TraceOut.Error(ex);
            }

            return MBResult;
        }

        /// <summary>
        /// Try to lock the path of the current drive.
        /// </summary>
        /// <param name="drive">Current drive, which we'll lock the path of.</param>
        /// <param name="taskUI">Current task UI</param>
        /// <returns>True if the lock was successful.  False, otherwise.</returns>
        /// <remarks>If the lock fails, then an error dialog with the 
        /// appropriate message for Success After Retry and Cancel
        /// buttons will be displayed.</remarks>
        public static bool TryLockPath( DrivePx drive, PelvaNia.Framework.RcTaskUI taskUI )
        {

            string InUseByMsg;
            // Try to lock the path of the DrivePx.
            if( !taskUI.LockPath( drive.Path, out InUseByMsg ) )
            {
                // The name is localised with the plugin manager's current language so it matches
                // the rest of the error text.
                string driveName = drive.GetDescription( Sonic.PluginFramework.PluginMgr.Current.Language );
                string driveInUseByMsg = DiscTaskHelper.LoadString( "RcsInUseBy", driveName, InUseByMsg );
                // Reset clears anything left in ErrorData from an earlier error before the new
                // buttons and text are filled in.
                taskUI.ErrorData.Reset();
                taskUI.ErrorData.ErrorButtons = PelvaNia.Framework.ErrorButtons.SuccessAfterRetry | PelvaNia.Framework.ErrorButtons.Cancel;
                taskUI.ErrorData.Text = driveInUseByMsg;
                taskUI.TaskState = PelvaNia.Framework.TaskState.Error;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handle a click of the eject button on one of our tasks.
        /// </summary>
        /// <param name="drive">Drive on task that Eject belongs to.</param>
        public static void HandleEjectButtonClick( DrivePx drive, PelvaNia.Framework.RcTaskUI task )
        {
            // If the lock fails, TryLockPath has already put the task into the Error state, so the
            // click is just dropped here.
            if( ( drive == null )
                || ( TryLockPath( drive, task ) == false ) )
            {
                return;
            }

            // Open or close the tray if they can be.
            if( drive.TrayState == TrayStateType.TS_NormalClosed )
            {
                drive.Eject( false );
            }
            else if( drive.TrayState == TrayStateType.TS_NormalOpen )
            {
                drive.Close( true );
            }

            // The lock is held only while the tray command runs and is always released afterwards
            // on this path.
            task.UnlockPath( drive.Path );
        }
    }
}
