#!/usr/bin/env bash
# Compila si hace falta, arranca el reemplazo del PAC, copia los XSLT, corre el ejemplo y detiene el reemplazo.
set -e
cd "$(dirname "$0")/.."
dotnet build CFDI.slnx -nologo -v q
mono stubs/PAC/bin/Debug/net48/ServidorPAC.exe 18081 &
trap "kill $!" EXIT
until (exec 3<>/dev/tcp/127.0.0.1/18081) 2>/dev/null; do sleep 0.2; done
cd example/bin/Debug/net48
mkdir -p SAT/XSLT
cp ../../../../stubs/SAT/XSLT/*.xslt SAT/XSLT/
MONO_IOMAP=all mono Ejemplo.exe
