' RAID Builder's diskpart runner: runs the diskpart script RAID Builder wrote beside this file (diskpartScript.vbs,
' plain diskpart commands) and ends with diskpart's exit code, which RAID Builder reads (0: done).
' Argument: this folder with its spaces written as '-'; the script's own folder is that folder.
Option Explicit
Dim objShell, strFolder
Set objShell = CreateObject("WScript.Shell")
strFolder = CreateObject("Scripting.FileSystemObject").GetParentFolderName(WScript.ScriptFullName)
WScript.Quit objShell.Run("diskpart /s """ & strFolder & "\diskpartScript.vbs""", 0, True)
