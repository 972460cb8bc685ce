// The game's shared enums (values as the scripts use them)

public enum TeamOption { team1, team2 }

public enum FouledType { Default, Burned, Electrified, Iced }

public enum SuperShotType { Default, Burning, Electrifying, Icing }

public enum FacingDirection { center, left, right }

public enum BallOutOfFieldSide { top, bottom, left, right }

public enum TeamCommand { None, Shoot, Pass, Slide, Tackle }

public enum PurchaseItemType { None, Scenery, AllSceneries, NoAds, AllSceneriesAndNoAds }

public enum InputType { back }
