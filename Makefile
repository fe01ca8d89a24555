# make        builds the program, the custom action, WinApi, the stand-ins and the tests
# make test   runs the tests on the stand-ins, under Xvfb
build:
	$(MAKE) -C stubs
	dotnet build Tablet.slnx

test: build
	STUBS_LOG=$(CURDIR)/tests/stubs.log COREAUDIO_ENDPOINT=$(CURDIR)/tests/endpoint xvfb-run -a -s "-screen 0 1366x768x24" stubs/run dotnet test tests --no-build

.PHONY: build test
