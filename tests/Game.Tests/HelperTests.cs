using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class HelperTests : SceneTest
{
    [Fact]
    public void EncodedArraysNumbersDatesAndVectorsReadBackAsWritten()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("pl-PL"); // a decimal comma must not leak into the encodings
        try
        {
            string[] items = { "", "a:b", StringEncoder.EncodeStringArray(new[] { "12", "" }), "1,5\n" };
            Assert.Equal(items, StringEncoder.DecodeStringArray(StringEncoder.EncodeStringArray(items)));
            Assert.Empty(StringEncoder.DecodeStringArray(StringEncoder.EncodeStringArray(new string[0])));
            Assert.Equal(new[] { "" }, StringEncoder.DecodeStringArray(StringEncoder.EncodeStringArray(new[] { "" })));

            int[] numbers = { 3, -1, 0, int.MaxValue };
            Assert.Equal(numbers, StringEncoder.DecodeIntArray(StringEncoder.EncodeIntArray(numbers)));
            Assert.Empty(StringEncoder.DecodeIntArray(StringEncoder.EncodeIntArray(new int[0])));

            DateTime date = new DateTime(2016, 2, 29, 23, 59, 58, 123);
            Assert.Equal(date, StringEncoder.DecodeDateTime(StringEncoder.EncodeDateTime(date)));

            Vector2 flat = new Vector2(0.1f, -2.5e-7f);
            Vector3 deep = new Vector3(1f / 3f, 1e10f, -7.25f);
            Assert.Equal(flat, StringEncoder.DecodeVector2(StringEncoder.EncodeVector2(flat)));
            Assert.Equal(deep, StringEncoder.DecodeVector3(StringEncoder.EncodeVector3(deep)));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ALanguageItemShowsTheTextOfItsSheetAndIdInTheCurrentLanguage()
    {
        string folder = Path.Combine(DataRoot, "Resources");
        Directory.CreateDirectory(Path.Combine(folder, "Languages", "en"));
        Directory.CreateDirectory(Path.Combine(folder, "Languages", "pl"));
        File.WriteAllText(Path.Combine(folder, "Languages", "en", "strings_interface.txt"), "Back\nPlay\n");
        File.WriteAllText(Path.Combine(folder, "Languages", "pl", "strings_interface.txt"), "Wstecz\nGraj\n");
        Resources.Folder = folder;
        LanguageManager.Instance.CurrentLanguage = Language.English;
        try
        {
            TextMesh text = new GameObject("Text", typeof(TextMesh)).GetComponent<TextMesh>();
            LanguageItem item = text.gameObject.AddComponent<LanguageItem3dText>();
            item.Sheet = Sheet.Interface;
            item.id = 1;
            Engine.Frame();
            Assert.Equal("Play", text.text);

            LanguageManager.Instance.CurrentLanguage = Language.Polish;
            Assert.Equal("Graj", text.text);
        }
        finally
        {
            LanguageManager.Instance.CurrentLanguage = Language.English;
        }
    }
}
