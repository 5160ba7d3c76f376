/*
 * Event data holding current and total slide counts as doubles.
 */
using System;

namespace SELVARIA.AuthorPoint.Lite
{
    public class ProcessSlideEventArgs : EventArgs
    {
        public double presentSlide;
        public double totalSlides;

        /// <summary>
        /// Sets only the current slide; totalSlides keeps its prior value.
        /// </summary>
        public void ProcessSlideFireEventArgs(int slideCount)
        {
            presentSlide = slideCount;
        }

        public ProcessSlideEventArgs()
        {
        }
    }
}
