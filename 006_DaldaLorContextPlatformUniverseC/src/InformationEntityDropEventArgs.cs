/*
 * Carries an information entity dropped on a control, together with whether the mouse or touch
 * made the drop.
 */
using System;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    public class InformationEntityDropEventArgs : EventArgs
    {
        InformationEntity _InformationEntity;

        public InformationEntity InformationEntity
        {
            get { return _InformationEntity; }
            set { _InformationEntity = value; }
        }

        public InputType InputType { get; set; }
    }
}
