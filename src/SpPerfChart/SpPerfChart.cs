/*
 * Declares the enums for choosing scale and timer modes in the SpPerfChart namespace, each with
 * explicit integer values.
 */
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using System.Security.Permissions;



namespace SpPerfChart
{
    public enum ScaleMode {
        Absolute= 0,
        Relative= 1,
    };

    public enum TimerMode {
	    Disabled= 0,
	    Simple= 1,
	    SynchronizedAverage= 2,
	    SynchronizedSum= 3
    };

}
