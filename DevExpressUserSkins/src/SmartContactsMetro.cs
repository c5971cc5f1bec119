/*
 * Exposes four read-only properties, each returning a two-element array that pairs a name with its
 * lowercase, dot-terminated prefix.
 */
namespace DevExpress.UserSkins {
    public class SmartContactsMetro {       public SmartContactsMetro() { }
		public string[] SkinInfo1 {
			// Each read builds a new array, so a caller's changes never reach later reads.
			get { return new string[] { @"SmartContactsMetro", "smartcontactsmetro." }; }
		}		public string[] SkinInfo2 {
			get { return new string[] { @"Silver", "silver." }; }
		}		public string[] SkinInfo3 {
			get { return new string[] { @"Orange", "orange." }; }
		}		public string[] SkinInfo4 {
			get { return new string[] { @"Red", "red." }; }
		}	}}
