/// <summary>
/// Handler of a pool object's depop event.
/// </summary>
public delegate void DepopEventHandler(object sender, DepopEventArgs e);
