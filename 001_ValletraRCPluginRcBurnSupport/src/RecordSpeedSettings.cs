/*
 * Per-drive recording speeds kept as XML-serializable settings: a list of identifier and speed
 * pairs, searched without regard to case, where the first match wins and a drive not in the list
 * reads as BurnSpeeds.BS_Max.
 */
using System;
using System.Xml.Serialization;
using System.Collections;

namespace Valletra.RCPlugin.RcBurnSupport
{
    public enum BurnSpeeds
    {
        /// <summary>
        /// Equal to the value GetRecordSpeed returns for an unknown drive, so an unlisted drive
        /// reports this speed.
        /// </summary>
        BS_Max = Int32.MinValue,
        BS_Min = 0x10000000
    }

    [XmlRoot("RecordSpeedSettings", Namespace = "Valletra.RCPlugin.RcBurnSupport", IsNullable = false)]
    public class RecordSpeedSettings
    {
        private ArrayList _DriveSpeeds;

        public RecordSpeedSettings()
        {
            _DriveSpeeds = new ArrayList();
        }
        public int GetRecordSpeed(string id)
        {
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            foreach (DriveSpeed drive in _DriveSpeeds)
            {
                if (comparer.Compare(drive.ID, id) == 0)
                {
                    return drive.Speed;
                }
            }

            return Int32.MinValue;
        }

        /// <summary>
        /// Updates the first entry with a matching identifier or appends a new one, so repeated
        /// calls for one drive keep a single entry.
        /// </summary>
        public void SetRecordSpeed(string id, int speed)
        {
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            foreach (DriveSpeed drive in _DriveSpeeds)
            {
                if (comparer.Compare(drive.ID, id) == 0)
                {
                    drive.Speed = speed;
                    return;
                }
            }
            _DriveSpeeds.Add(new DriveSpeed(id, speed));
        }

        #region Properties

        /// <summary>
        /// The Type given to XmlArrayItem lets XmlSerializer read the untyped ArrayList entries
        /// back as DriveSpeed objects.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(
            ElementName = "DriveSpeed",
            IsNullable = true,
            Type = typeof(DriveSpeed),
            Namespace = "Valletra.RCPlugin.RCBurnSupport")]
        public ArrayList DriveSpeeds
        {
            get
            {
                return _DriveSpeeds;
            }
            set
            {
                _DriveSpeeds = value;
            }
        }
        #endregion

        public class DriveSpeed
        {
            public DriveSpeed(string id, int speed)
            {
                ID = id;
                Speed = speed;
            }

            /// <summary>
            /// XmlSerializer needs this parameterless constructor; attributes missing from the XML
            /// leave these defaults in place.
            /// </summary>
            public DriveSpeed()
            {
                ID = "_";
                Speed = Int32.MinValue;
            }

            [XmlAttribute("ID")]
            public string ID;
            [XmlAttribute("Speed")]
            public int Speed;
        }
    }
}
