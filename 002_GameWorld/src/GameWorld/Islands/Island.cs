using CerealDevelopment.UnitFramework;

namespace GameWorld.Islands
{
	/// <summary>
	/// Island made of parts, one of the contents of an Islands host.
	/// </summary>
	public class Island : Unit<Island>
	{
		public Islands ParentHost => GetComponentInParent<Islands>();

		/// <summary>
		/// The first ground below the island: the hex it is centred on.
		/// </summary>
		public GroundAbility Ground => GetComponentInChildren<GroundAbility>();

		/// <summary>
		/// The first characters group below the island, the one that holds its graphs.
		/// </summary>
		public bool TryGetGroup(out CharactersGroup group)
		{
			group = GetComponentInChildren<CharactersGroup>();
			return group != null;
		}
	}
}
