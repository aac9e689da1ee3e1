/*
 * Renders a point and an element length as a three-line "Proportion" text block.
 */
namespace DfdIO
{
    public class DFProportion
    {
        private int elementLeng= 0;
        private double x = 0;
        private double y = 0;

        public int ElementLeng { get => elementLeng; set => elementLeng = value; }
        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }

        public override string ToString()
        {
            // X and Y form the second line and ElementLeng sits in the third; the other numbers
            // are fixed literals.
            string dfpString = string.Format(
                "Proportion\r\n{0},{1}\r\n0 0 {2} 1 1 5 16386",
                X, Y, this.ElementLeng);
            return dfpString;
        }

    }
}
