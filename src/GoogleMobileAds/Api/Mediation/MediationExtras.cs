/*
 * Base for mediation extras. Subclasses name the Android and iOS builder classes, and the Extras
 * key-value map starts empty for them to fill.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    abstract public class MediationExtras
    {
        public Dictionary<string, string> Extras { get; protected set; }

        public MediationExtras()
        {
            Extras = new Dictionary<string, string>();
        }

        public abstract string AndroidMediationExtraBuilderClassName { get; }
        public abstract string IOSMediationExtraBuilderClassName { get; }
    }
}
