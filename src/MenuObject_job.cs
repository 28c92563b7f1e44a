using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    /// <summary>
    /// Animated figure of a job in the menus, drawn from the job's base texture with its
    /// greyscale texture as the tinted overlay.
    /// </summary>
    public class MenuObject_job : MenuObject_texture
    {
        private Job job;
        public Job Job
        {
            get { return job; }
        }

        public MenuObject_job(Job job, Point frameSize, Vector2 position, params Animation[] animations)
            : base(job.BaseTexture, job.GreyTexture, frameSize, position, animations)
        {
            this.job = job;
        }
    }
}
