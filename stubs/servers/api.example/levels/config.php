{
  "connection_id": "config",
  "dialog_id": "1",
  "ios": {
    "dialog_message_ja": "新しいバージョンがあります。",
    "dialog_message_en": "A new version is available.",
    "dialog_url": "https://levels.example/download/ios",
    "ad_type_banner": "adg",
    "ad_type_interstitial": "adg",
    "ad_interstitial_percent": "30"
  },
  "android": {
    "dialog_message_ja": "新しいバージョンがあります。",
    "dialog_message_en": "A new version is available.",
    "dialog_url": "https://levels.example/download/android",
    "ad_type_banner": "adg",
    "ad_type_interstitial": "adg",
    "ad_interstitial_percent": "30"
  },
  "current_date": "2024-04-01 09:00:00",
  "modified": "2024-04-01 09:00:00"
}
