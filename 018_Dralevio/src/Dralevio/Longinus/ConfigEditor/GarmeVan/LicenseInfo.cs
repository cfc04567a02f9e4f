/*
 * Holds the outcome of a license check: key, text, validity, version and update flag, plus one
 * packed 32-bit flags word. That word is decoded into feature bits, an instance count and a
 * product ID. Instances can only be created inside this assembly through the internal constructor.
 */
namespace Dralevio.Longinus.ConfigEditor.GarmeVan
{
    using System;

    public class LicenseInfo
    {
        /// <summary>
        /// Bit layout as decoded below: bits 0-15 are features, bits 16-23 the instance count, and
        /// bits 24-30 the product ID. For example 0x03050011 gives features 0x0011, InstanceCount 5
        /// and ProductID 3.
        /// </summary>
        private readonly uint _flags;

        public bool IsValid { get; private set; }
        public bool RequiresUpdate { get; private set; }
        public string Key { get; private set; }
        public string Text { get; private set; }
        public Version Version { get; private set; }
        public bool HasPassedVerification 
        { 
            // Depends only on Version being set and is independent of IsValid.
            get { return this.Version != null; }
        }

        public LicensedFeatures Features 
        { 
            // The unchecked cast to ushort keeps only the low 16 bits.
            get { return (LicensedFeatures)(unchecked((ushort)this._flags)); }
        }

        public bool SiteCashLicensed 
        { 
            get 
            { 
                // True only when every bit of the SiteCash value is set; the properties below test
                // their own flags the same way.
                return (this.Features & LicensedFeatures.SiteCash)
                        == LicensedFeatures.SiteCash; 
            }
        }

        public bool SiteCoachLicensed 
        { 
            get 
            { 
                return (this.Features & LicensedFeatures.SiteCoach)
                        == LicensedFeatures.SiteCoach; 
            }
        }

        public bool SiteCamLicensed 
        { 
            get 
            { 
                return (this.Features & LicensedFeatures.SiteCam)
                        == LicensedFeatures.SiteCam; 
            }
        }

        public bool SiteDogLicensed 
        { 
            get 
            { 
                return (this.Features & LicensedFeatures.SiteDog)
                        == LicensedFeatures.SiteDog; 
            }
        }
        
        public bool SitePhoneLicensed 
        { 
            get 
            { 
                return (this.Features & LicensedFeatures.SitePhone)
                        == LicensedFeatures.SitePhone; 
            }
        }

        public bool TouchScreenLicensed 
        { 
            get 
            { 
                return (this.Features & LicensedFeatures.TouchScreen)
                        == LicensedFeatures.TouchScreen; 
            }
        }

        public bool SiteSkinLicensed 
        { 
            get 
            { 
                return (this.Features & LicensedFeatures.SiteSkin)
                        == LicensedFeatures.SiteSkin; 
            }
        }

        public int InstanceCount 
        {
            // Shifts out the feature bits and keeps the next eight, so the range is 0 to 255.
            get { return unchecked((int)(_flags >> 16)) & 0xFF; }
        }

        public int ProductID
        {
            // The 0x7F mask drops bit 31, so the result is 0 to 127.
            get { return (unchecked((int)(_flags >> 24)) & 0x7F); }
        }

        public bool CheckProductID(int productID)
        {
            if (this.ProductID == 0xFF
                || (productID != 0 && productID != this.ProductID))
            {
                return false;
            }

            return true;
        }

        internal LicenseInfo(
            string key, 
            string text, 
            bool isValid, 
            Version version, 
            uint flags, 
            bool requiresUpdate)
        {
            // Stores the arguments as given, without checking them.
            this.IsValid = isValid;
            this.Key = key;
            this.Text = text;
            this.Version = version;
            _flags = flags;
            this.RequiresUpdate = requiresUpdate;
        }
    }
}
