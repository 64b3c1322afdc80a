using Behave.NewAssets;

namespace Behave.Debugger
{
    /// <summary>
    /// Handles a message received through an interface.
    /// </summary>
    /// <param name="message">The message received.</param>
    /// <param name="sender">The interface it arrived on.</param>
    internal delegate void ProtocolMessageHandler(ProtocolMessage message, Interface sender);
}
