/*
 * Names four node kinds numbered 0 to 3, with Street as the default.
 */
namespace Police_Snipers_
{
	public enum NodeType
	{
		Street = 0,
		Ground = 1,
		Sidewalk = 2,
		Water = 3
	}
}
