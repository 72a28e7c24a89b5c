/*
 * Delegate for handlers given a sender and CancelEventArgs, returning nothing.
 */
namespace JalneTia;

public delegate void CancelEventHandler(object sender, CancelEventArgs e);
