// Stand-in for DrainPlan, the program that the launcher starts and that is not part of this
// project: it opens one empty window titled "DrainPlan".
using System.Windows.Forms;

static class DrainPlan
{
    static void Main()
    {
        Application.Run(new Form { Text = "DrainPlan" });
    }
}
