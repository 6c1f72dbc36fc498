/*
 * Exposes two skin entries as two-element string arrays, each a display name followed by its
 * lowercase text.
 */
namespace DevExpress.UserSkins.DRAMEVAN
{
    public class FavoriteSkins
    {
        public FavoriteSkins()
        {
        }

        public string[] SkinInfo1
        {
            get
            {
                // Each read builds a new array, so a caller's changes never reach later reads.
                return new string[] {
					"Classic Black",
					"classic black."
				};
            }
        }
        public string[] SkinInfo2
        {
            get
            {
                return new string[] {
					"Classic Blue",
					"classic blue."
				};
            }
        }
    }
}
