namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums
{
    /// <summary>
    ///  Telnet协议Connection Option定义
    ///  https://www.rfc-editor.org/rfc/rfc854
    /// </summary>
    public enum TelnetCommand : byte
    {
        SE = 240,       // End of subnegotiation parameters
        NOP = 241,      // No operation
        DataMark = 242, // The data stream portion of a Synch
        Break = 243,    // NVT character Break
        InterruptProcess = 244,   // The function IP
        AbortOutput = 245,        // The function AO
        AreYouThere = 246,        // The function AYT
        EraseCharacter = 247,     // The function EC
        EraseLine = 248, // The function EL
        GoAhead = 249,  // The function GA
        SB = 250,       // Indicates that what follows is subnegotiation of the indicated option
        WILL = 251,     // Indicates the desire to begin performing, or confirmation that it is now being performed, by the sender
        WONT = 252,     // Indicates the refusal to perform, or continue performing, the indicated option.
        DO = 253,         // Indicates the request that the other party perform, or confirmation of the fact that the sender expects the other party to now perform, the indicated option.
        DONT = 254,     // Indicates the demand that the other party stop performing, or confirmation that the sender is no longer expecting the other party to perform, the indicated option.
        IAC = 255       // IAC
    }

    /// <summary>
    /// States of the byte-wise telnet parser; SB_IGNORE skips subnegotiation bytes until SE.
    /// </summary>
    public enum TelnetState
    {
        Normal,
        IAC,
        WILL,
        WONT,
        DO,
        DONT,
        SB,
        SB_IGNORE,
        SB_IGNORE_IAC,
        SB_OPTION
    }
}
