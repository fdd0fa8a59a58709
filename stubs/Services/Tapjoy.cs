// Stand-in for the Tapjoy plug-in: the event type that src's ITapjoyEvent names.
public class TapjoyEvent { }
