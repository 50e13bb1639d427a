/// <summary>
/// The radio set-up RadioState finds in the registry; None (0) until it has been read.
/// </summary>
internal enum RadioKind {
	None = 0,
	PrimaryLegacy,
	Primary,
	PrimaryExtended,
	Secondary,
	Tertiary,
	Quaternary
}
