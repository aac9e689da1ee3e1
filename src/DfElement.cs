/*
 * Base element that holds a layer and a name as plain strings. ToString(bool) is a virtual hook
 * that returns an empty string unless a derived type overrides it.
 */
namespace DfdIO
{
    public class DfElement
    {
        private string layer;
        private string name;

        public string Layer {
            get {
                return this.layer;
            }
            set {
                this.layer = value;
            }
        }

        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }


        public virtual string ToString(bool withLayer)
        {
            return string.Empty;
        }
    }
}
