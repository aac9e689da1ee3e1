/*
 * A named group of layers tied to its owning document; layers are found or created by name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    public class DfdClass : DfdElement
    {
        public List<DfdLayer> Layers { get; } = new List<DfdLayer>();

        /// <summary>
        /// Internal; in this code classes are created by FindOrCreateClass, which passes the owning
        /// document.
        /// </summary>
        internal DfdClass(DfdBaseDocument doc)
        {
            Document = doc;
        }

        public DfdBaseDocument Document { get; private set; }
        public string Name { get; set; }

        /// <summary>
        /// Uses the same find-or-append pattern as the document, so a name yields one layer per
        /// class.
        /// </summary>
        public DfdLayer FindOrCreateLayer(string name)
        {
            var layer = Layers.FirstOrDefault(r => r.Name == name);
            if (layer == null)
            {
                layer = new DfdLayer(this) { Name = name };
                Layers.Add(layer);
            }
            return layer;
        }

        /// <summary>
        /// Writes nothing; the document writes class names itself.
        /// </summary>
        public override Task WriteAsync(IDfdWriter writer)
        {
            return Task.CompletedTask;
        }
    }

}
