// Stand-in for the native share sheet plugin: prints what it would share.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    private readonly List<string> _files = new List<string>();
    private string _subject;
    private string _text;

    public NativeShare AddFile(string filePath)
    {
        _files.Add(filePath);
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        _subject = subject;
        return this;
    }

    public NativeShare SetText(string text)
    {
        _text = text;
        return this;
    }

    public void Share()
    {
        Debug.Log($"Share: subject \"{_subject}\", text \"{_text}\", files {string.Join(", ", _files)}");
    }
}
