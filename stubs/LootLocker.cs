// Stand-in for the LootLocker SDK and the online level service behind it. Asset candidates and
// their files are kept for the process: each file is copied into the stand-in's own folder and
// listed with a file:// address of its copy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LootLocker
{
    public class LootLockerEnums
    {
        public enum FilePurpose { primary_thumbnail, file }
    }
}

namespace LootLocker.Requests
{
    public class LootLockerResponse { public bool success; }
    public class LootLockerGuestSessionResponse : LootLockerResponse { }
    public class LootLockerUserGenerateContentResponse : LootLockerResponse { public int asset_candidate_id; }
    public class LootLockerGetAssetListResponse : LootLockerResponse { public LootLockerCommonAsset[] assets; }
    public class LootLockerCommonAsset { public string name; public LootLockerFile[] files; }
    public class LootLockerFile { public string url; }

    public static class LootLockerSDKManager
    {
        class Candidate { public string name; public bool completed; public List<LootLockerFile> files = new List<LootLockerFile>(); }
        static readonly List<Candidate> candidates = new List<Candidate>();
        static readonly string folder = Path.Combine(Path.GetTempPath(), "lootlocker-" + Environment.ProcessId);

        public static void StartGuestSession(Action<LootLockerGuestSessionResponse> onComplete) =>
            onComplete(new LootLockerGuestSessionResponse { success = true });

        public static void CreatingAnAssetCandidate(string name, Action<LootLockerUserGenerateContentResponse> onComplete)
        {
            candidates.Add(new Candidate { name = name });
            onComplete(new LootLockerUserGenerateContentResponse { success = true, asset_candidate_id = candidates.Count });
        }

        public static void AddingFilesToAssetCandidates(int assetCandidateId, string filePath, string fileName,
            LootLocker.LootLockerEnums.FilePurpose filePurpose, Action<LootLockerUserGenerateContentResponse> onComplete)
        {
            bool ok = assetCandidateId >= 1 && assetCandidateId <= candidates.Count && File.Exists(filePath);
            if (ok)
            {
                var copy = Path.Combine(folder, assetCandidateId.ToString(), fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(filePath, copy, true);
                candidates[assetCandidateId - 1].files.Add(new LootLockerFile { url = new Uri(copy).AbsoluteUri });
            }
            onComplete(new LootLockerUserGenerateContentResponse { success = ok, asset_candidate_id = assetCandidateId });
        }

        public static void UpdatingAnAssetCandidate(int assetCandidateId, bool isCompleted, Action<LootLockerUserGenerateContentResponse> onComplete)
        {
            bool ok = assetCandidateId >= 1 && assetCandidateId <= candidates.Count;
            if (ok) candidates[assetCandidateId - 1].completed = isCompleted;
            onComplete(new LootLockerUserGenerateContentResponse { success = ok, asset_candidate_id = assetCandidateId });
        }

        public static void GetAssetListWithCount(int assetCount, Action<LootLockerGetAssetListResponse> onComplete, int[] filter = null, bool includeUGC = false)
        {
            var assets = candidates.Where(c => c.completed).Take(assetCount)
                .Select(c => new LootLockerCommonAsset { name = c.name, files = c.files.ToArray() }).ToArray();
            onComplete(new LootLockerGetAssetListResponse { success = true, assets = assets });
        }
    }
}
