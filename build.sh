#!/bin/sh
# Builds the library (src/Jalsano -> src/SourceCode/Bin) and the NSDL stand-in (stubs/ -> stubs/bin).
set -e
cd "$(dirname "$0")"
dotnet build src/Jalsano/Jalsano.csproj -nologo -v q
mkdir -p stubs/bin
mcs -nologo -out:stubs/bin/NsdlPanService.exe stubs/NsdlPanService.cs
