/*
 * Declares access to one custom native template ad: its id, its asset names, text and image bytes
 * looked up by key, plus click and impression reporting.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        String GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
