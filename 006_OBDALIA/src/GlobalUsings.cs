// The delegates UpdateWindow, ReloadFileDelegate, DelegatePerformStepProgressBar and DelegateFillTextBox
// live in namespace OBDALIA; their users are in the global namespace.
global using OBDALIA;
