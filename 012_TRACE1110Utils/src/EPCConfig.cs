/*
 * Module configuration that adds an integer EPC number and clones itself by returning
 * DeepCopyHelper.DeepCopy of this instance.
 */
using System;
using System.Xml.Serialization;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;

namespace TRACE1110Utils {
    [Serializable]
    public class EPCConfig : ModuleConfig {
        public int EPCNumber { get; set; }

        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }
}
