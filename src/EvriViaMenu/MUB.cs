/*
 * Holds the settings for one menu, which are fixed once built: an entries object, a title image, a
 * transition function and an extra spacing factor for entries.
 */
namespace EvriVia.Menu
{
	/// <summary>
	/// Menu UI Bundle
	/// </summary>
	public class MUB
	{
		
		public readonly MEB mebAllEntries;
		public readonly MEBImage mebImageTitle;

		public readonly TransitionFunction transitionFunction;
		public readonly float fExtraMenuEntrySpacingFactor;


		public MUB(MEB p_mebAllEntries, float p_fExtraMenuEntrySpacingFactor, MEBImage p_mebImageTitle, TransitionFunction p_transitionFunction)
		{
			mebAllEntries = p_mebAllEntries;
			mebImageTitle = p_mebImageTitle;
			transitionFunction = p_transitionFunction;
			fExtraMenuEntrySpacingFactor = p_fExtraMenuEntrySpacingFactor;
		}

		/// <summary>
		/// This constructor builds the entries object itself from a background image, a selection
		/// image and an order. The other constructor takes one that is already built.
		/// </summary>
		public MUB(MEBImage p_mebImageAllEntriesBG, MEBImage p_mebImageAllEntriesSel,
			MEBOrder p_mebOrder,
			float p_fExtraMenuEntrySpacingFactor,
			MEBImage p_mebImageTitle, TransitionFunction p_transitionFunction)
		{
			mebAllEntries = new MEB(p_mebImageAllEntriesBG, p_mebImageAllEntriesSel, p_mebOrder);
			mebImageTitle = p_mebImageTitle;
			transitionFunction = p_transitionFunction;
			fExtraMenuEntrySpacingFactor = p_fExtraMenuEntrySpacingFactor;
		}
	}
}
