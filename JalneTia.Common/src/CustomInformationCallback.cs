/*
 * Callback receiving four custom strings, custom1 through custom4, in order.
 */
namespace JalneTia;

public delegate void CustomInformationCallback(string custom1, string custom2, string custom3, string custom4);
