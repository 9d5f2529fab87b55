/*
 * Lets a user control take part in animation by an AnimationsPanel. The control keeps its animator
 * and an Animating flag, and Animate receives a target location and size.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public interface IAnimatable
    {
        void SetAnimator(AnimationsPanel animator);
        
        UserControl AsUserControl { get;}
        AnimationsPanel Animator { get; }

        bool Animating { get; set; }
        
        void Animate(Point location, Size size);
    }
}
