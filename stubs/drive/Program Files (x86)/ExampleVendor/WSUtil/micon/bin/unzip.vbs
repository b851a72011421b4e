#!/bin/sh
# Stand-in for micon\bin\unzip.vbs, which 022 OnlineUpdateTool (ToolUtil.ExecUnzipVBSMethod) runs as
# unzip.vbs "<zip>" "<folder>" and waits for: unpacks the zip into the folder with Debian's unzip (run bits kept).
exec unzip -o -q "$1" -d "$2"
