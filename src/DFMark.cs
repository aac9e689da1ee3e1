/*
 * Holds a named block of content and writes it as "New <name>", the content and "EndNew", the
 * block form that DfFormat's header scan steps over.
 */
using System;

namespace DfdIO {
    public class DFMark {
        private string content = String.Empty;
        private string name = String.Empty;
        public String Content {
            get {
                return this.content;
            }
            set {
                this.content = value;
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
        public override string ToString() {
            // Empty content writes nothing at all, not even the New/EndNew pair.
            if (content.Length == 0) {
                return content;
            }
            return $"New {name}{Environment.NewLine}{content}{Environment.NewLine}EndNew{Environment.NewLine}";
        }
    }
}
