namespace Channels {
    /// <summary>
    /// Values are implicit, from 0 to 4, so inserting a member shifts the numbers of later members.
    /// </summary>
    internal enum ChannelKind
    {
        Channel0 = 0,
        Channel1,
        Channel2,
        Channel3,
        Channel4,
    }
}
