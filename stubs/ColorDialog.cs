// Stands in for the ControlsExDevice colour dialog: the Windows Forms ColorDialog.
using System.Drawing;
using System.Windows.Forms;

namespace ControlsExDevice
{
    public class ColorDialog
    {
        private Color color;

        // 1 when the user chose a colour, else 0.
        public int Show(Color start)
        {
            using (System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog())
            {
                dialog.Color = start;
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return 0;
                }
                color = dialog.Color;
                return 1;
            }
        }

        public Color GetColor()
        {
            return color;
        }
    }
}
