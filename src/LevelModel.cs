/*
 * Tracks the chapter and the level within it. chapterStream maps the chapter number to a chapter
 * asset, and any chapter change resets the level to 0. Advancing a level may move on to the next
 * chapter, and the current chapter supplies the map for the current level.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelModel", menuName = "Player/LevelModel", order = 0)]
public class LevelModel : ScriptableObject
{
    public IntReactiveProperty chapterNum;
    public IntReactiveProperty levelNum;
    public OneChapter[] chapters;

    public ReactiveProperty<OneChapter> chapterStream;

    public void Init()
    {
        // chapterStream is built before the reset subscription, and the forced notify runs the
        // reset even when chapterNum is already 0.
        chapterStream = chapterNum.Select(n => GetChapter(n)).ToReactiveProperty();
        chapterNum.Subscribe(c => OnChapterChange(c));
        chapterNum.SetValueAndForceNotify(0);
    }

    void OnChapterChange(int n) {
        levelNum.Value = 0;
    }

    /// <summary>
    /// Clamping keeps the stream on the last chapter once the number passes the end; with 3
    /// chapters, chapterNum 5 maps to index 2.
    /// </summary>
    OneChapter GetChapter(int chapter)
    {
        int index = Mathf.Clamp(chapter, 0, chapters.Length - 1);
        return chapters[index];
    }

    /// <summary>
    /// This is true once chapterNum passes the last index, even though chapterStream still holds
    /// the last chapter.
    /// </summary>
    public bool IsEnd()
    {
        return chapterNum.Value >= chapters.Length;
    }

    /// <summary>
    /// When the current chapter's IsNextChapter is true for the new level, chapterNum rises, and
    /// OnChapterChange then sets levelNum back to 0.
    /// </summary>
    public void ChangeTravelTime()
    {
        levelNum.Value += 1;
        if (chapterStream.Value.IsNextChapter(levelNum.Value)) {
            chapterNum.Value += 1;
        }
    }

    public Map GetGameMap()
    {
        int level = levelNum.Value;
        var map = chapterStream.Value.GetMapDoorCfg(level);
        return map;
    }
}
