using System;
using System.Collections.ObjectModel;
using DaldaLor.ContextPlatform.Ontology;
using DaldaLor.ContextPlatform.ContextProcessorService.Rules;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    public static class ContextProcessorExtensions
    {
        public static InformationEntity ConstructWebPage(this ContextProcessor m_contextProcessor, Uri url, DateTime dateCreated)
        {
            var webPageEntity = new InformationEntity();
            webPageEntity.InformationEntityId = Guid.NewGuid();
            webPageEntity.DisplayName = url.ToString();
            webPageEntity.DateCreated = dateCreated;
            string localUriForWebPageEntity = string.Empty;
            localUriForWebPageEntity = RuleProcessor.GenerateLocalUriForInformationEntity("WebPage", webPageEntity.InformationEntityId);
            webPageEntity.GlobalUri = localUriForWebPageEntity;
            webPageEntity.Triples = new ObservableCollection<StorageTriple>();

            // triple: means
            StorageTriple tripleMeans = new StorageTriple();
            tripleMeans.DateCreated = DateTime.Now;
            tripleMeans.InternalStorageTripleId = Guid.NewGuid();
            tripleMeans.Subject = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = localUriForWebPageEntity };
            tripleMeans.Predicate = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = Constants.Means };
            tripleMeans.Object = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = Constants.Meanings.WebPage};
            webPageEntity.Triples.Add(tripleMeans);

            // triple: base url
            StorageTriple tripleBaseUrl = new StorageTriple();
            tripleBaseUrl.DateCreated = DateTime.Now;
            tripleBaseUrl.InternalStorageTripleId = Guid.NewGuid();
            tripleBaseUrl.Subject = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = localUriForWebPageEntity };
            tripleBaseUrl.Predicate = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = Constants.Properties.BaseUrl };
            tripleBaseUrl.Object = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = url.Host };
            webPageEntity.Triples.Add(tripleBaseUrl);

            // triple: web url
            StorageTriple tripleWebUrl = new StorageTriple();
            tripleWebUrl.DateCreated = DateTime.Now;
            tripleWebUrl.InternalStorageTripleId = Guid.NewGuid();
            tripleWebUrl.Subject = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = localUriForWebPageEntity };
            tripleWebUrl.Predicate = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = Constants.Properties.WebUrl };
            tripleWebUrl.Object = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = (url.ToString())};
            webPageEntity.Triples.Add(tripleWebUrl);

            webPageEntity.Classification = Constants.Meanings.WebPage;
            return webPageEntity;
        }
        public static bool UpdateWebPage(this ContextProcessor m_contextProcessor, Guid entityId, WebPageMetadata metadata, out InformationEntity webPageEntity)
        {
            var result = false;
            webPageEntity = null;
            if (m_contextProcessor.Get(entityId, out webPageEntity))
            {
                webPageEntity.StorageContext = m_contextProcessor;
                webPageEntity.DisplayName = metadata.DisplayName;
                if (m_contextProcessor.RememberThumbnail(entityId, metadata.ThumbnailArray))
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
