// Stand-in for the Google Play Games plug-in (GooglePlayGames), a sign-in and cloud-save
// service: sign-out, and saved games kept in a file per signed-in player under Host.CloudPath.
// Sign-in itself goes through the Social stand-in. Answers arrive a frame later, as over a network.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public ISavedGameClient SavedGame { get; } = new SavedGameClient();

        public static PlayGamesPlatform Activate() => Instance;

        public void SignOut() => Social.SignOut();

        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string player;
        }

        class SavedGameClient : ISavedGameClient
        {
            static string PathOf(Metadata m) => System.IO.Path.Combine(Host.CloudPath, m.player, m.Filename);

            /// <summary>
            /// The data source and the conflict strategy are ignored: each player has a single
            /// file, so no conflict ever arises, while the Play Games client may have to resolve
            /// conflicting copies of a save.
            /// </summary>
            public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
                Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback) => Host.Later(() =>
            {
                if (!Social.localUser.authenticated) completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                else completedCallback(SavedGameRequestStatus.Success, new Metadata { Filename = filename, player = Social.localUser.userName });
            });

            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback) => Host.Later(() =>
            {
                string file = PathOf((Metadata)metadata);
                byte[] data = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
                Host.Log($"cloud load for {((Metadata)metadata).player}: {data.Length} bytes");
                completedCallback(SavedGameRequestStatus.Success, data);
            });

            /// <summary>
            /// The metadata update is dropped and only the bytes are written, while the Play Games
            /// client also stores the update's description and played time with the save.
            /// </summary>
            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback) => Host.Later(() =>
            {
                string file = PathOf((Metadata)metadata);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                File.WriteAllBytes(file, updatedBinaryData);
                Host.Log($"cloud save for {((Metadata)metadata).player}: {updatedBinaryData.Length} bytes");
                callback(SavedGameRequestStatus.Success, metadata);
            });
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success, AuthenticationError }
    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate();
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }
}
