// Stand-in for PowerUI and its Nitro script engine: the types that src's copies of their delegates
// and interfaces name (PowerUI/PowerUITypes.cs, Nitro/NitroTypes.cs, CommonTypes.cs). Nothing uses
// their members.
namespace PowerUI {
	public class UIAnimation { }
	public class ImagePackage { }
	public class TextPackage { }
	public class SPAInstance { }
}

namespace Nitro {
	public class NitroIL { }
	public class NitroDomainManager { }
}
