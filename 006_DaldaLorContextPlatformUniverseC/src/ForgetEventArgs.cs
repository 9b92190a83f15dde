/*
 * Carries a forget request from a control: the entity, its display name and id, and what is to be
 * forgotten.
 */
using System;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    public class ForgetEventArgs : EventArgs
    {
        InformationEntity _InformationEntity;

        public InformationEntity InformationEntity
        {
            get { return _InformationEntity; }
            set { _InformationEntity = value; }
        }

        public string ObjectDisplayName { get; set; }

        public Guid ObjectId { get; set; }

        /// <summary>
        /// Entity is the only value ForgetWhat has.
        /// </summary>
        public ForgetWhat ForgetWhat { get; set; }
    }
}
