// Stand-in for the recording engine RCEngineLib: the enums, with every member name the program uses.
using System;

namespace RCEngineLib
{
    public enum DriveDescriptionType { DDT_VENDORPRODUCTREVISION }

    public enum DiscInfoType { diTOC, piDiscPx, kDiscInfoCurrent }

    public enum TrayStateType { TS_NormalClosed, TS_NormalOpen }

    public enum DisplayMediaSpeedsType { dmsTypeCD, dmsTypeDVD, dmsTypeBD }

    public enum ToolTaskType { TT_Erase, TT_Format }

    public enum ScanFlagType { kScanFlagNone }

    public enum BootImageType { kType1_44, kType2_88, kTypeOS }

    public enum ReplaceResultType { kReplace, kReplaceAll, kReplaceSkip, kReplaceCancel }

    public enum ProgressPhaseType { kProgressRecording, kProgressVerifying, kProgressSaveImage }

    public enum MediaLogicalType { MLT_None, MLT_Not_Applicable, MLT_Blank, MLT_Data }

    public enum MediaPhysicalType
    {
        MPT_None, MPT_Optical_DVD_Plus_DualLayer, MPT_Optical_DVD_Minus_DualLayer, MPT_Optical_BD_RE_DL,
        PreRecorded_DVDR, Recordable_DVDR, kBDPhysSL, kBDPhysDL
    }

    [Flags]
    public enum MediaType
    {
        MEDIATYPE_CDR = 0x1, MEDIATYPE_CDRW = 0x2, MEDIATYPE_DVDDASHR = 0x4, MEDIATYPE_DVDDASHRW = 0x8,
        MEDIATYPE_DVDPLUSR = 0x10, MEDIATYPE_DVDPLUSRW = 0x20, MEDIATYPE_DVDDASHR_DL = 0x40,
        MEDIATYPE_DVDPLUSR_DL = 0x80, MEDIATYPE_DVDRAM = 0x100, MEDIATYPE_BD_R = 0x200, MEDIATYPE_BD_RE = 0x400
    }

    [Flags]
    public enum NeedMediaType
    {
        kUseAnyMedia = 0,
        NEED_MEDIA_BLANK = 0x1, NEED_MEDIA_BLANK_ANYALL = 0x2, NEED_MEDIA_BLANK_CD = 0x4, NEED_MEDIA_BLANK_DVD9 = 0x8,
        NEED_MEDIA_BLANK_DVDPLUSR_DL = 0x10, NEED_MEDIA_BLANK_DVDMINUSR_DL = 0x20, NEED_MEDIA_BLANK_DVD = 0x40,
        NEED_MEDIA_BLANK_DVDRW = 0x80, NEED_MEDIA_BLANK_DVD_R = 0x100, NEED_MEDIA_BLANK_DVDMINUSR = 0x200,
        NEED_MEDIA_BLANK_DVDPLUSR = 0x400, NEED_MEDIA_BLANK_BDSTANDARD = 0x800, NEED_MEDIA_BLANK_BD = 0x1000,
        NEED_MEDIA_BLANK_BDRW = 0x2000, NEED_MEDIA_BLANK_BDWRITEONCE = 0x4000, NEED_MEDIA_BLANK_DVDRWROM = 0x8000,
        NEED_MEDIA_BLANK_DIFFERENT_UDF_BLOCK_SIZES = 0x10000, NEED_MEDIA_BD_FINALIZE = 0x20000,
        NEED_MEDIA_ERASE = 0x40000, NEED_MEDIA_APPENDABLE = 0x80000,
        kUseCDR = 0x100000, kUseDVD = 0x200000, kUseDLMedia = 0x400000, kUseBD = 0x800000, kUseDLBD = 0x1000000
    }

    [Flags]
    public enum FileAttributeType { kFileAttrNone = 0, kFileAttrDirectory = 0x10, FAT_ON_DISC = 0x10000 }

    public enum FileErrorType
    {
        FET_None, FET_InvalidChars, FET_FileBusy, FET_FileMissing, FET_FileSizeTooLarge, FET_ISONamesFile31Chars,
        FET_ISONamesFile63Chars, FET_ISONamesFile128Chars, FET_ISONamesFile254Chars, FET_FolderTooDeep,
        FET_OpticalFolderOrFile, FET_FileSetTooLarge, FET_TotalSizeTooLarge, FET_DVDTotalSizeTooLarge,
        kErrFileTooLarge = FET_FileSizeTooLarge
    }

    public enum ProjectResultType
    {
        kSuccess, kErrGeneralFailure, kErrWriteTestFailed, kErrBufferUnderrun, kErrBufferUnderrunFatal,
        kMediaDisallowRecord, kErrDestNotLargeEnough, kErrBusy, kErrNoMediaDetected, kErrNoDriveDetected,
        kErrNoFilesToBurn, kErrDriveNotAvailable, kErrCancelled, kErrUserCancelled, kErrInsertMediaCancelled,
        kErrAborted, kErrIncompatibleMedia
    }

    [Flags]
    public enum StartDiscTaskType { kTaskNone = 0, kTaskRecord = 0x1, kTaskVerify = 0x2 }

    [Flags]
    public enum RecordModeType
    {
        kRecordModeSAO = 0x1, kRecordModeDAO = 0x2, kRecordModeTAO = 0x4, kRecordCD = 0x10, kRecordXA = 0x20,
        kRecordCDXA = 0x40
    }

    [Flags]
    public enum FileSystemTypePx
    {
        kFSTypeISO9660 = 0x1, kFSTypeJoliet = 0x2, kFSTypeRomeo = 0x4, kFSTypeIsoMax = 0x8, kFSOptimize = 0x100
    }
}
