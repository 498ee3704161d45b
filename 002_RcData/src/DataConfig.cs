/*
 * A configuration section with one optional boolean, VerifyEnabled, read and written through the
 * base indexer, defaulting to false.
 */
using System;
using System.Configuration;

namespace RcData
{
    class DataConfig : ConfigurationSection
    {
        [ConfigurationProperty("VerifyEnabled", DefaultValue = "false", IsRequired = false)]

        public Boolean VerifyEnabled
        {
            get { return (Boolean)this["VerifyEnabled"]; }
            set { this["VerifyEnabled"] = value; }

        }
    }
}
