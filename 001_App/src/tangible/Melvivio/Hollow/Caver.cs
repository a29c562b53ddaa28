namespace tangible.Melvivio.Hollow {
    internal class Caver {
        /// <summary>
        /// What fills a hollowed model; Settings.HollowInfill names it by member name.
        /// </summary>
        internal enum Infill {
            Pins
        }
    }
}
