using System;
using System.Linq;
using GTA;
using GTA.Native;

namespace Police_Snipers_
{
    /// <summary>
    /// Works out which law enforcement agency covers the last known location. Each jurisdiction
    /// lists the zone names (GET_NAME_OF_ZONE) that the agency covers; a zone listed by none leaves
    /// the name empty, and the unit classes then fall back to the city or countryside lists.
    /// </summary>
    public class JurisdictionClass : Script
    {
        public static bool loadedClass = false;

        /// <summary>
        /// Dispatch delay in milliseconds, counted from timeStorage, the first wanted tick with
        /// units about.
        /// </summary>
        public static int Timeout = DispatchStageUtil.dispatchTimeOut * 1000;
        public static int timeStorage = 0;

        public static string jurisdictionName = "";
        public static string[] lawEnforcementJurisdiction = new string[0];

        public static string[] LSPDJurisdiction = { "DOWNT", "VINE", "DTVINE", "WVINE", "ALTA", "HAWICK", "BURTON", "ROCKF", "MORN", "RICHM", "KOREAT", "LMESA", "MIRR", "EAST_V", "STRAW", "DAVIS", "RANCHO", "CHAMH", "STAD", "SKID", "TEXTI", "PBOX", "LEGSQU", "DELPE", "DELSOL", "VESP", "VCANA", "BEACH", "DELBE", "CYPRE", "EBURO", "MURRI", "MOVIE", "GOLF" };
        public static string[] LSSDJurisdiction = { "CHIL", "RGLEN", "TONGVAV", "BHAMCA", "BANHAMC", "CHU", "PALMPOW", "LDAM", "TATAMO" };
        public static string[] BSCOJurisdiction = { "SANDY", "PALETO", "GRAPES", "HARMO", "DESRT", "CCREAK", "SLAB", "RTRAK", "GALFISH", "MTJOSE", "PALCOV", "ELGORL", "WINDF", "SANCHIA" };
        public static string[] SAHPJurisdiction = { "TONGVAH", "GREATC", "NCHU", "PALHIGH", "CALAFB", "BRADP", "BRADT", "ZQ_UAR" };
        public static string[] SAPRJurisdiction = { "MTCHIL", "MTGORDO", "CMSW", "PALFOR", "CANNY" };
        public static string[] SANGJurisdiction = { "ARMYB", "ZANCUDO", "LAGO" };
        public static string[] NOOSEJurisdiction = { "NOOSE" };
        public static string[] merryweatherJurisdiction = { "HUMLAB", "TERMINA", "ELYSIAN", "ZP_ORT" };
        public static string[] airportJurisdiction = { "AIRP" };
        public static string[] alamoJurisdiction = { "ALAMO" };
        public static string[] oceanJurisdiction = { "OCEANA" };
        public static string[] boilingBrokeJurisdiction = { "JAIL" };

        private static (string name, string[] zones)[] jurisdictions =
        {
            ("LSPD Jurisdiction", LSPDJurisdiction), ("LSSD Jurisdiction", LSSDJurisdiction),
            ("BSCO Jurisdiction", BSCOJurisdiction), ("SAHP Jurisdiction", SAHPJurisdiction),
            ("SAPR Jurisdiction", SAPRJurisdiction), ("SANG Jurisdiction", SANGJurisdiction),
            ("NOOSE Jurisdiction", NOOSEJurisdiction), ("Merryweather Jurisdiction", merryweatherJurisdiction),
            ("Airport Jurisdiction", airportJurisdiction), ("Alamo Jurisdiction", alamoJurisdiction),
            ("Ocean Jurisdiction", oceanJurisdiction), ("BoilingBroke Penitentiary Jurisdiction", boilingBrokeJurisdiction)
        };

        public JurisdictionClass()
        {
            Tick += OnTick;
        }

        public void OnTick(object sender, EventArgs e)
        {
            if (!Game.IsLoading)
            {
                if (!loadedClass)
                {
                    loadedClass = true;
                }
            }
        }

        /// <summary>
        /// Runs once a dispatch cycle. A change to a named jurisdiction is announced when
        /// NotifyWhenJurisdictionChanges is on.
        /// </summary>
        public static void UpdateJurisdiction()
        {
            string zone = UtilClass.CallNative<string>(Hash.GET_NAME_OF_ZONE, MiscClass.lastknownLocation.X, MiscClass.lastknownLocation.Y, MiscClass.lastknownLocation.Z);
            var found = jurisdictions.FirstOrDefault(j => j.zones.Contains(zone));

            lawEnforcementJurisdiction = found.zones ?? new string[0];
            string name = found.name ?? "";
            if (name != jurisdictionName)
            {
                jurisdictionName = name;
                if (UtilClass.notifyWhenJurisdictionChanges && jurisdictionName != "")
                {
                    UI.Notify("~b~You have entered the ~y~" + jurisdictionName + "~b~.");
                }
            }
        }
    }
}
