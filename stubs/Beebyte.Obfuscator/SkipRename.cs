// Stands in for Beebyte.Obfuscator's SkipRename attribute, which keeps a name as written when the build is obfuscated (no obfuscation happens here).
using System;

namespace Beebyte.Obfuscator
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class SkipRename : Attribute { }
}
