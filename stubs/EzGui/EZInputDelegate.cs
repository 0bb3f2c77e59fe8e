// Stand-in for the GUI package's input delegate type: called with each input event on a control.
public delegate void EZInputDelegate(ref POINTER_INFO ptr);
