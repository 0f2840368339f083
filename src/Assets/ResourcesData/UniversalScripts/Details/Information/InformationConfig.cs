/*
 * Holds the string keys, resource paths, child object names, layout constants and enums shared by
 * the information screen. The controller uses them to build requests, read responses, load prefabs
 * and find children by name.
 */
using UnityEngine;

namespace Information {
	public class InformationConfig {
		// Api
		public static readonly string ApiGetInformation = "information_list_api";

		// Api
		public static readonly string ApiInformationDetail = "information_details_api";

		// More info url
		public static readonly string UrlMnual 		= "http://portal.example//page.php?page=manual&";
		public static readonly string UrlHelp 		= "http://portal.example//webview/portal_help.php?ns=";
		public static readonly string UrlRanking 	= string.Empty;

		// Request Response Key
		public static readonly string KeyDisplayInformationFlag = "is_information_display_flag";
		/// <summary>
		/// Read as a zero-based last page index. The controller clamps it to at least 0 and shows
		/// it plus one as the page total, so 2 means three pages.
		/// </summary>
		public static readonly string KeyMaxPage	= "max_page";
		public static readonly string KeyInformationList	= "information_list";
		/// <summary>
		/// This flag and the next two are read with Convert.ToBoolean. True starts the matching
		/// tab's badge animation; false or missing stops it.
		/// </summary>
		public static readonly string KeyNewNoticeFlag		= "new_info_flag";
		public static readonly string KeyNewUpdateFlag		= "update_new_flag";
		public static readonly string KeyNewTroubleFlag		= "trouble_new_flag";
		/// <summary>
		/// A non-empty banner list moves the list grid to isHeaderBannerGridPositionY; otherwise
		/// the grid goes to noneHeaderBannerGridPositionY.
		/// </summary>
		public static readonly string KeyHeaderBannerList	= "header_banner_list";
		// Information List Reponse Key
		public static readonly string KeyDetailText		= "details";
		public static readonly string KeyTitleText		= "title";
		public static readonly string KeyTitleDate		= "date";
		public static readonly string KeyBannerLinkType	= "img_link_type";
		/// <summary>
		/// Converted to int for the detail request; a missing or negative id sends nothing.
		/// </summary>
		public static readonly string KeyInformationId	= "m_information_id";

		// Header Banner List Response Key
		public static readonly string KeyBannerImgURL	= "img_url";
		public static readonly string KeyOnBannerURL	= "web_view_url";

		// Request Key
		public static readonly string KeyTabType	= "information_type";
		/// <summary>
		/// Page values sent under this key are zero-based, one less than the page number shown in
		/// the footer.
		/// </summary>
		public static readonly string KeyPage		= "page";

		// Resource
		public static readonly string ResourceInformationPanel	= "Information/InformationPanel";
		/// <summary>
		/// Paths passed to Resources.Load.
		/// </summary>
		public static readonly string ResourceInfomationDetail	= "Information/InformationDetail";
		public static readonly string ResourceInformationHeader	= "Information/Header";
		public static readonly string ResourceInformationFooter	= "Information/Footer";

		public static readonly string ResourcePortalPopUp	= "Information/PortalPopUp";
		public static readonly string ResourceDetailPopUp	= "Information/InformationDetailPopUp";
		public static readonly string ResourceHeaderSprite	= "Information/HeaderSprite";

		// UserDefine
		public static readonly string NameDetailInfo = "DetailInfo";
		public static readonly string NameDetailLabel = "DetailLabel";
		public static readonly string NameDetailBackground = "DetailBackground";
		public static readonly string NameTitleBackground = "TitleBackground";
		public static readonly string NameTitleLabel = "TitleLabel";
		public static readonly string NameTitleDateLabel = "DateLabel";
		public static readonly string NameInfoList = "InfoList";
		public static readonly string NameInformation = "Information";
		public static readonly string NameDetailContents = "DetailContents";
		public static readonly string NameBanner = "Banner";
		public static readonly string NameBannerSprite = "BannerSprite";
		public static readonly string NameHeaderBannerList = "BannerList";
		public static readonly string NameHeaderPointerGrid = "PointerGrid";
		public static readonly string NameHeaderPointer = "Pointer";
		public static readonly string NamePager = "Pager";
		public static readonly string NameDetailButton = "DetailButton";
		public static readonly string NameBatch = "Batch";
		/// <summary>
		/// When the list is cleared, children with exactly these names are skipped. Row names use
		/// two-digit prefixes such as 01_, so these two names sort before and after the rows in
		/// name order.
		/// </summary>
		public static readonly string NameHeader = "00_Header";
		public static readonly string NameFooter = "99_Footer";
		public static readonly string NameNewInformation = "NewInformation";
		public static readonly string NameBannerListBackground = "BannerListBackground";

		public static readonly float DetailMargin = 15f;
		/// <summary>
		/// Applied to the scroll panel's position and clip range before every list request, undoing
		/// any scrolling.
		/// </summary>
		public static readonly Vector3 OffsetScrollPanelPosition = new Vector3(-14f, 144f, 0f);
		public static readonly Vector4 OffsetScrollView = new Vector4(0f, -160f, 630f, 345f);
		public static readonly Vector3 defaultPointerSize = new Vector3(16f, 16f, 1f);

		public static readonly float isHeaderBannerGridPositionY = 14f;
		public static readonly float noneHeaderBannerGridPositionY = 33.5f;
		public static readonly float ThresholdVelocity = 1f;
		public static readonly float InterpolateRate = 0.1f;
		public static readonly float ScrollInterval = 4f;

		/// <summary>
		/// Sent as its int value under KeyTabType, and used to pick the highlighted tab.
		/// </summary>
		public enum TabState {
			Notice	= 0,
			Update	= 1,
			Bug		= 2
		}

		/// <summary>
		/// The detail popup sets the link type to 0, which is NO_LINK.
		/// </summary>
		public enum DetailLinkMode {
			NO_LINK		= 0,
			TOP_LINK	= 1,
			LAST_LINK	= 2,
			BUTTON		= 3
		}

		/// <summary>
		/// Passed to InformationDetail.InitInformation: LIST for rows in the paged list, INDIVIDUAL
		/// for the single entry in the detail popup.
		/// </summary>
		public enum DetailType {
			LIST		= 0,
			INDIVIDUAL	= 1
		}
	}
}
