using System;

namespace QuaraFen.Shared.Playable
{
    /// <summary>
    ///     This attribute will be inspected by certain parts of the application to determine whether a playable
    ///     property shall be injected into the selectively shown playable settings properties-tab in
    ///     the player - and may then conveniently be modified by the user itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PlayableSettingAttribute : Attribute
    {
        #region Properties and fields

        /// <summary>
        /// Null when no default is given, because the parameterless and bool constructors pass
        /// null.
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Defaults to true unless a constructor is given false explicitly.
        /// </summary>
        public bool CanBeChangedAfterCreation { get; set; }
        #endregion

        #region ctor

        /// <summary>
        ///     Constructor.
        /// </summary>
        public PlayableSettingAttribute() : this(null, true)
        {
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        public PlayableSettingAttribute(bool canBeChangedAfterCreation) : this(null, canBeChangedAfterCreation)
        {
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="defaultValue"></param>
        public PlayableSettingAttribute(object defaultValue) : this(defaultValue, true)
        {
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="defaultValue"></param>
        /// <param name="canBeChangedAfterCreation"></param>
        public PlayableSettingAttribute(object defaultValue, bool canBeChangedAfterCreation)
        {
            // Every other constructor chains here, so this is the only place the values are set.
            DefaultValue = defaultValue;
            CanBeChangedAfterCreation = canBeChangedAfterCreation;
        }
        #endregion
    }
}
