namespace tangible.Melvivio.Properties {
    internal sealed partial class Settings {
        /// <summary>
        /// Mono writes only values that were assigned, so a collection changed in place (for
        /// example RecentFiles.Add) is assigned to itself before saving.
        /// </summary>
        public override void Save() {
            foreach (global::System.Configuration.SettingsPropertyValue value in PropertyValues) {
                if (value.PropertyValue is global::System.Collections.Specialized.StringCollection) {
                    value.PropertyValue = value.PropertyValue;
                }
            }
            base.Save();
        }
    }
}
