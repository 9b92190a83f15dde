/*
 * Collects a set of entities together with the entities the ContextProcessor counts as relevant to
 * them, and lists them. Forget forgets all of them and Keep forgets none. Either button removes
 * the dialog from the host panel it was given.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Lists the things about to be forgotten, with the things related to them; Forget forgets them, Keep keeps them.
    /// </summary>
    public partial class ForgetUndoDialog : UserControl
    {
        private readonly ContextProcessor m_contextProcessor;
        private readonly Panel m_host;
        private readonly List<InformationEntity> m_entities = new List<InformationEntity>();

        public ForgetUndoDialog(ContextProcessor contextProcessor, Panel host)
        {
            InitializeComponent();
            m_contextProcessor = contextProcessor;
            m_host = host;
        }

        public void GenerateFiltersFromEntities(List<Guid> entitiesIds)
        {
            m_entities.Clear();
            // Starts with the given ids so they come first, then appends each one's relevant ids,
            // so the list may hold duplicates.
            var ids = new List<Guid>(entitiesIds);
            foreach (var id in entitiesIds)
            {
                ids.AddRange(m_contextProcessor.GetRelevantEntityIds(id));
            }
            foreach (var id in ids)
            {
                InformationEntity entity;
                // Ids the processor cannot load are skipped, and an id already added is not added
                // twice.
                if (m_contextProcessor.Get(id, out entity) && !m_entities.Exists(e => e.InformationEntityId == id))
                {
                    m_entities.Add(entity);
                }
            }
            // Clearing first makes the list box read the list again, since the same List instance
            // is assigned each time.
            this.listBoxEntities.ItemsSource = null;
            this.listBoxEntities.ItemsSource = m_entities;
        }

        private void buttonForget_Click(object sender, RoutedEventArgs e)
        {
            foreach (var entity in m_entities)
            {
                m_contextProcessor.Forget(entity);
            }
            m_host.Children.Remove(this);
        }

        private void buttonKeep_Click(object sender, RoutedEventArgs e)
        {
            m_host.Children.Remove(this);
        }
    }
}
