/*
 * Holds the rectangle and label font of a grid frame and renders them as an FGrid text block: the
 * lower-left corner, the upper-right corner, a size line, a fixed line, and a last line derived
 * from Text.Height.
 */
namespace DfdIO
{
    public class DFFGrid
    {

        private double bottom;
        private double left;
        private double right;
        private DFFont text;
        private double top;

        public double Bottom
        {
            get
            {
                return this.bottom;
            }
            set
            {
                this.bottom = value;
            }
        }

        public double Left
        {
            get
            {
                return this.left;
            }
            set
            {
                this.left = value;
            }
        }

        public double Right
        {
            get
            {
                return this.right;
            }
            set
            {
                this.right = value;
            }
        }

        public DFFont Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public double Top
        {
            get
            {
                return this.top;
            }
            set
            {
                this.top = value;
            }
        }

        public override string ToString()
        {
            // Text must be set before this runs, because Height is read from it. With Height 10,
            // the third line is "1000 1000 4 10 29263" and the last is "5 2313". Left,Bottom is
            // written before Right,Top.
            return string.Format("FGrid\r\n{0},{1}\r\n{2},{3}\r\n1000 1000 {4} {5} 29263\r\n0 0 1 1\r\n{6} 2313", this.Left, this.Bottom, this.Right, this.Top, this.Text.Height * 0.4, this.Text.Height, this.Text.Height / 2);
        }
    }
}
