/*
 * Named VISA status codes, grouped into success, warning and error members. Success and warning
 * members share the positive 0x3FFF prefix, while every error member has the 0xBFFF prefix, whose
 * top bit makes it negative as an int. VisaUtil reads these codes only by sign: Failed means less
 * than zero, Succeeded means zero or more, and IsWarning means greater than zero. No member has
 * the value zero, so a plain success status cast to VisaStatus has no name.
 */
namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>
    /// Enumerated list of the possible VISA status codes returned by the instrument.
    /// </summary>
    public enum VisaStatus
    {
        /// <summary>
        /// Success members are positive, so VisaUtil.IsWarning returns true for them as well as for
        /// the Warning members; only the member name, not the sign, tells these two groups apart.
        /// </summary>
        SuccessEventEnabled = (int) 0x3FFF0002,
        SuccessEventDisabled = (int) 0x3FFF0003,
        SuccessQueueEmpty = (int) 0x3FFF0004,
        SuccessTerminationChar = (int) 0x3FFF0005,
        SuccessMaxCount = (int) 0x3FFF0006,
        SuccessDeviceNotPresent = (int) 0x3FFF007D,
        SuccessTrigMapped = (int) 0x3FFF007E,
        SuccessQueueNotEmpty = (int) 0x3FFF0080,
        SuccessDoNotChain = (int) 0x3FFF0098,
        SuccessNestedShared = (int) 0x3FFF0099,
        SuccessNestedExclusive = (int) 0x3FFF009A,
        SuccessSync = (int) 0x3FFF009B,

        /// <summary>
        /// Warning members sit in the same positive range as the Success members, so Succeeded is
        /// true and Failed is false for each of them; code that must react to one particular
        /// warning has to compare against the exact member.
        /// </summary>
        WarningQueueOverflow = (int) 0x3FFF000C,
        WarningConfigNotLoaded = (int) 0x3FFF0077,
        WarningNullObject = (int) 0x3FFF0082,
        WarningNonSupportedAttrState = (int) 0x3FFF0084,
        WarningUnknownStatus = (int) 0x3FFF0085,
        WarningNonSupportedBuffer = (int) 0x3FFF0088,
        WarningExternalFunctionNotImplemented = (int) 0x3FFF00A9,

        /// <summary>
        /// 0xBFFF0000 is larger than int.MaxValue, so the cast needs unchecked to compile and wraps
        /// to a negative int; for example, ErrorTimeout's 0xBFFF0015 becomes -1073807339, which is
        /// why VisaUtil.Failed reports true for every Error member.
        /// </summary>
        ErrorSystemError = unchecked((int) 0xBFFF0000),
        ErrorInvalidObject = unchecked((int) 0xBFFF000E),
        ErrorResourceLocked = unchecked((int) 0xBFFF000F),
        ErrorInvalidExpression = unchecked((int) 0xBFFF0010),
        ErrorResourceNotFound = unchecked((int) 0xBFFF0011),
        ErrorInvalidResourceName = unchecked((int) 0xBFFF0012),
        ErrorInvalidAccessMode = unchecked((int) 0xBFFF0013),
        ErrorTimeout = unchecked((int) 0xBFFF0015),
        ErrorClosingFailed = unchecked((int) 0xBFFF0016),
        ErrorInvalidDegree = unchecked((int) 0xBFFF001B),
        ErrorInvalidJobId = unchecked((int) 0xBFFF001C),
        ErrorNonSupportedAttr = unchecked((int) 0xBFFF001D),
        ErrorNonSupportedAttrState = unchecked((int) 0xBFFF001E),
        ErrorAttrReadOnly = unchecked((int) 0xBFFF001F),
        ErrorInvalidLockType = unchecked((int) 0xBFFF0020),
        ErrorInvalidAccessKey = unchecked((int) 0xBFFF0021),
        ErrorInvalidEvent = unchecked((int) 0xBFFF0026),
        ErrorInvalidMechanism = unchecked((int) 0xBFFF0027),
        ErrorHandlerNotInstalled = unchecked((int) 0xBFFF0028),
        ErrorInvalidHandlerRef = unchecked((int) 0xBFFF0029),
        ErrorInvalidContext = unchecked((int) 0xBFFF002A),
        /// <summary>
        /// ErrorQueueOverflow and WarningQueueOverflow are distinct codes with opposite signs, so
        /// checks written with Failed treat only this one as a failure.
        /// </summary>
        ErrorQueueOverflow = unchecked((int) 0xBFFF002D),
        ErrorNotEnabled = unchecked((int) 0xBFFF002F),
        ErrorAbort = unchecked((int) 0xBFFF0030),
        ErrorRawWriteProtocolViolation = unchecked((int) 0xBFFF0034),
        ErrorRawReadProtocolViolation = unchecked((int) 0xBFFF0035),
        ErrorOutputProtocolViolation = unchecked((int) 0xBFFF0036),
        ErrorInputProtocolViolation = unchecked((int) 0xBFFF0037),
        ErrorBusError = unchecked((int) 0xBFFF0038),
        ErrorInProgress = unchecked((int) 0xBFFF0039),
        ErrorInvalidSetup = unchecked((int) 0xBFFF003A),
        ErrorQueueError = unchecked((int) 0xBFFF003B),
        ErrorAllocation = unchecked((int) 0xBFFF003C),
        ErrorInvalidMask = unchecked((int) 0xBFFF003D),
        ErrorIO = unchecked((int) 0xBFFF003E),
        ErrorInvalidFormat = unchecked((int) 0xBFFF003F),
        ErrorNonSupportedFormat = unchecked((int) 0xBFFF0041),
        ErrorLineInUse = unchecked((int) 0xBFFF0042),
        ErrorNonSupportedMode = unchecked((int) 0xBFFF0046),
        ErrorSrqNotReceived = unchecked((int) 0xBFFF004A),
        ErrorInvalidSpace = unchecked((int) 0xBFFF004E),
        ErrorInvalidOffset = unchecked((int) 0xBFFF0051),
        ErrorInvalidWidth = unchecked((int) 0xBFFF0052),
        ErrorNonSupportedOffset = unchecked((int) 0xBFFF0054),
        ErrorNonSupportedVarWidth = unchecked((int) 0xBFFF0055),
        ErrorWindowNotMapped = unchecked((int) 0xBFFF0057),
        ErrorResponsePending = unchecked((int) 0xBFFF0059),
        ErrorNoListeners = unchecked((int) 0xBFFF005F),
        ErrorNotCic = unchecked((int) 0xBFFF0060),
        ErrorNotSystemController = unchecked((int) 0xBFFF0061),
        ErrorNonSupportedOperation = unchecked((int) 0xBFFF0067),
        ErrorInterruptPending = unchecked((int) 0xBFFF0068),
        ErrorAsrlParity = unchecked((int) 0xBFFF006A),
        ErrorAsrlFraming = unchecked((int) 0xBFFF006B),
        ErrorAsrlOverrun = unchecked((int) 0xBFFF006C),
        ErrorTrigNotMapped = unchecked((int) 0xBFFF006E),
        ErrorNonSupportedAlignOffset = unchecked((int) 0xBFFF0070),
        ErrorUserBuffer = unchecked((int) 0xBFFF0071),
        ErrorResourceBusy = unchecked((int) 0xBFFF0072),
        ErrorNonSupportedWidth = unchecked((int) 0xBFFF0076),
        ErrorInvalidParameter = unchecked((int) 0xBFFF0078),
        ErrorInvalidProtocol = unchecked((int) 0xBFFF0079),
        ErrorInvalidSize = unchecked((int) 0xBFFF007B),
        ErrorWindowAlreadyMapped = unchecked((int) 0xBFFF0080),
        ErrorNonImplementedOperation = unchecked((int) 0xBFFF0081),
        ErrorInvalidLength = unchecked((int) 0xBFFF0083),
        ErrorInvalidMode = unchecked((int) 0xBFFF0091),
        ErrorSessionNotLocked = unchecked((int) 0xBFFF009C),
        ErrorMemoryNotShared = unchecked((int) 0xBFFF009D),
        ErrorLibraryNotFound = unchecked((int) 0xBFFF009E),
        ErrorNonSupportedInterface = unchecked((int) 0xBFFF009F),
        ErrorInvalidLine = unchecked((int) 0xBFFF00A0),
        ErrorFileAccess = unchecked((int) 0xBFFF00A1),
        ErrorFileIO = unchecked((int) 0xBFFF00A2),
        ErrorNonSupportedLine = unchecked((int) 0xBFFF00A3),
        ErrorNonSupportedMechanism = unchecked((int) 0xBFFF00A4),
        ErrorIntfNumNotConfigured = unchecked((int) 0xBFFF00A5),
        /// <summary>
        /// A new error code must keep the top bit set, as the 0xBFFF prefix does, because
        /// VisaUtil.Failed classifies by sign alone; Enum.ToString on a code not listed here
        /// returns the bare number.
        /// </summary>
        ErrorConnectionLost = unchecked((int) 0xBFFF00A6)
    }
}
