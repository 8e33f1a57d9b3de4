/// <summary>
/// What kind of code first touched IntegrityGuard (recorded by its static constructor).
/// </summary>
[System.Flags]
internal enum CallerFlags
{
	None = 0,
	ReflectionInvoke = 1,
	NoCaller = 2,
	ForeignAssembly = 4,
	OwnAssembly = 8,
}
