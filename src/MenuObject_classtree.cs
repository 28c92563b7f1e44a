/*
 * Defines a class-tree menu button that shows the job name as its only label and keeps it for
 * lookup through JobName.
 */
using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    class MenuObject_classtree : MenuObject_button
    {
        private string m_jobName;
        public string JobName { get { return m_jobName; } }

        public MenuObject_classtree(Vector2 position, float scale, Vector2 setSize, string jobName) :
            base(ButtonStyle.Pinkbrick_prayscale,
                 position, scale, setSize, new string [] {jobName}) { m_jobName = jobName; }
    }
}
