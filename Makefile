# Builds everything and runs the tests (make test), or starts the program (make run [FILE=path]).
CONFIG ?= Debug
TESTS = tests/MiraTo.D3Viewer.Tests/bin/$(CONFIG)/net48
XUNIT = $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe

.PHONY: build test run example

build:
	dotnet build MiraTo.D3Viewer.sln -c $(CONFIG)

test: build
	@if [ -z "$$DISPLAY" ]; then \
		Xvfb :97 -screen 0 1024x768x24 >/dev/null 2>&1 & pid=$$!; sleep 2; \
		DISPLAY=:97 mono $(XUNIT) $(TESTS)/MiraTo.D3Viewer.Tests.dll -noappdomain -parallel none; rc=$$?; \
		kill $$pid; exit $$rc; \
	else \
		mono $(XUNIT) $(TESTS)/MiraTo.D3Viewer.Tests.dll -noappdomain -parallel none; \
	fi

run: build
	cd 001_MiraToD3ViewerWellatec/bin/$(CONFIG)/net48 && MONO_IOMAP=all mono MiraTo.D3Viewer.Wellatec.exe $(if $(FILE),$(abspath $(FILE)))

example: build
	cd examples/D3ViewerExample/bin/$(CONFIG)/net48 && MONO_IOMAP=all mono D3ViewerExample.exe $(abspath $(or $(FILE),examples/sample.tdr))
