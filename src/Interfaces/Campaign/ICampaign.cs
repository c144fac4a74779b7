/*
 * Declares campaign reads: list, draft and by-status searches all take a CampaignSearchItem and
 * return CampaignViewModelEntity. Download-image and URL lookups return domain entities instead.
 */
using Entities.ViewModelEntities.Campaign;
using Entities.DomainEntities;
namespace DAL.Interfaces.Campaign
{
    public interface ICampaign
    {
        CampaignViewModelEntity GetCampaignList(CampaignSearchItem objSearchItem);
        CampaignViewModelEntity GetCampaignDraftList(CampaignSearchItem objSearch);
        CampaignBase GetCampaignDownloadImage(int CampaignID, int UserID);
        AssetDomainEntity GetCampaignAllURL(AssetDomainEntity objAsset);
        CampaignViewModelEntity GetCampaignListByStatusID(CampaignSearchItem objSearchItem);

    }
}
