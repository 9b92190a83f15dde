/*
 * Event payload carrying one InformationEntity, exposed through a settable Entity property.
 */
using System;

using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls {
    public class SelectedEntityEventArgs : EventArgs {
        private InformationEntity entity;

        public InformationEntity Entity {
            get { return entity; }
            set { entity = value; }
        }
    }
}
