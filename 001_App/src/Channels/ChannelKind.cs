namespace Channels {
}
