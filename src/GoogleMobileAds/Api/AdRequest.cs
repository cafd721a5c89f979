/*
 * Enums for on-screen ad placement, which CreateBannerView takes as AdPosition, and for user
 * gender.
 */
namespace GoogleMobileAds.Api {
  public enum AdPosition {
    Top,
    Bottom,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
  }

  public enum Gender {
    Unknown,
    Male,
    Female
  }
}
