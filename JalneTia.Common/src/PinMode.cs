/*
 * PIN modes: entering a PIN is 0 and confirming it is 1.
 */
namespace JalneTia;

public enum PinMode
{
    EnterPin,
    ConfirmPin
}
